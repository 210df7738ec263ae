using System.Collections.Generic;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>J04: the shipped translation files as LocalizationManager and the Localized* texts use them.</summary>
public class LocalizationTests : GameTest
{
    /// <summary>The objects a scene holds for translation: the save, the Steam client (language 0) and the manager, which loads all 39 files.</summary>
    static LocalizationManager Localization()
    {
        new GameObject("Save").AddComponent<Save>();
        new GameObject("SteamManager").AddComponent<SteamManager>();
        return new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
    }

    static void SetLanguage(int language) => Save.instance.PlayerPrefs.SetInt("Language", language);

    static TextMeshProUGUI Label(string text)
    {
        var label = new GameObject("Label").AddComponent<TextMeshProUGUI>();
        label.text = text;
        label.gameObject.AddComponent<LocalizedText>();
        return label;
    }

    [Fact]
    public void TranslateFollowsTheSavedLanguage()
    {
        LocalizationManager manager = Localization();
        Assert.Equal("New Game", manager.Translate("New Game"));

        string[] expected = { "Neues Spiel", "Nueva partida", "Nouvelle partie", "新游戏", "新遊戲", "ニューゲーム", "새 게임", "Yeni Oyun", "Novo Jogo", "Новая игра", "Nowa gra" };
        for (int language = 1; language <= 11; language++)
        {
            SetLanguage(language);
            Assert.Equal(expected[language - 1], manager.Translate("New Game"));
        }
    }

    [Fact]
    public void TranslateMatchesIgnoringCaseAndBackslashesAndListsMissingTextOnce()
    {
        LocalizationManager manager = Localization();
        SetLanguage(1);
        Assert.Equal("Spielen", manager.Translate("PLAY"));
        // The file holds the quotes escaped; the match ignores the backslashes, the result keeps them.
        Assert.Equal("Halten zum \\\"Aufgeben\\\"", manager.Translate("Hold to \"Give Up\""));

        Assert.Equal("Brew", manager.Translate("Brew"));
        manager.Translate("Brew");
        Assert.Equal(new List<string> { "Brew" }, manager.untranslatedList);
    }

    [Fact]
    public void TranslateSOPicksTheSlotOfEachLanguage()
    {
        LocalizationManager manager = Localization();
        const string locale = "s0&&s1&&s2&&s3&&s4&&s5&&s6&&s7&&s8&&s9";
        Assert.Equal("Hi, there", manager.TranslateSO("Hi/z there", locale));

        int[] slots = { 5, 6, 7, 0, 1, 3, 4, 2, 8, 9 };
        for (int language = 1; language <= 10; language++)
        {
            SetLanguage(language);
            Assert.Equal("s" + slots[language - 1], manager.TranslateSO("Hi/z there", locale));
        }
    }

    [Fact]
    public void LanguageIndexGivesTheFieldSuffix()
    {
        var suffixes = new GameObject("GameManager").AddComponent<LocalizationSuffixManager>();
        Assert.Equal("", suffixes.AddSuffixForLocalization(0));
        Assert.Equal("_G", suffixes.AddSuffixForLocalization(1));
        Assert.Equal("_PL", suffixes.AddSuffixForLocalization(11));
        Assert.Equal("*", suffixes.AddSuffixForLocalization(12));
    }

    [Fact]
    public void LocalizedTextTranslatesOnStartAndAgainOnlyWhileTheTextIsTheSource()
    {
        Localization();
        SetLanguage(1);
        TextMeshProUGUI label = Label("New Game");
        TextMeshProUGUI lines = Label("First\\nSecond");
        Engine.Step();
        Assert.Equal("Neues Spiel", label.text);
        Assert.Equal("First<br>Second", lines.text);

        // Code that writes the source text back gets it translated on the next enable ...
        label.text = "New Game";
        label.gameObject.SetActive(false);
        label.gameObject.SetActive(true);
        Engine.Step();
        Assert.Equal("Neues Spiel", label.text);

        // ... but text that code has replaced is left alone.
        label.text = "Continue";
        label.gameObject.SetActive(false);
        label.gameObject.SetActive(true);
        Engine.Step();
        Assert.Equal("Continue", label.text);
    }

    [Fact]
    public void LocalizedDropdownTranslatesItsOptionsFromTheOriginals()
    {
        Localization();
        SetLanguage(1);
        var dropdown = new GameObject("Dropdown").AddComponent<TMP_Dropdown>();
        dropdown.captionText = new GameObject("Caption").AddComponent<TextMeshProUGUI>();
        dropdown.AddOptions(new List<string> { "Windowed", "Fullscreen" });
        dropdown.gameObject.AddComponent<LocalizedDropdown>();
        Assert.Equal("Fenster", dropdown.options[0].text);
        Assert.Equal("Fenster", dropdown.captionText.text);

        SetLanguage(2);
        dropdown.value = 1;
        Assert.Equal(new[] { "Ventana", "Pantalla completa" }, dropdown.options.ConvertAll(option => option.text));
        Assert.Equal("Pantalla completa", dropdown.captionText.text);
    }
}
