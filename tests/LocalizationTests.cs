using System.Collections.Generic;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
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

    static TMP_Dropdown Quality => GameObject.Find("GraphicsQuality").GetComponent<TMP_Dropdown>();

    /// <summary>The text of a control's label.</summary>
    static string Label(string control) => GameObject.Find(control).transform.Find("Label").GetComponent<TextMeshProUGUI>().text;

    /// <summary>Opens the settings with the given button and picks a language in the dropdown, then waits for the menu's reload.</summary>
    static void ChooseLanguage(int language, string settingsButton = "SettingsButton")
    {
        Pointer.Click(GameObject.Find(settingsButton));
        Engine.Step();
        GameObject.Find("Language").GetComponent<TMP_Dropdown>().value = language;
        Engine.Run(0.2f);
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
    public void TheMenuShowsTheLanguageChosenInTheSettings()
    {
        Host.Boot.Start();
        Engine.Step();
        Assert.Equal("New Game", Label("NewGameButton"));

        ChooseLanguage(1);
        Assert.Equal(new[] { "Neues Spiel", "Einstellungen", "Beenden", "Halten zum \"Aufgeben\"" },
            new[] { "NewGameButton", "SettingsButton", "QuitButton", "GiveUpButton" }.Select(Label));
        Assert.Equal("logo", GameObject.Find("Logo").GetComponent<Image>().sprite.name);
        Pointer.Click(GameObject.Find("CreditsButton"));
        Engine.Run(0.1f);
        Assert.Equal("Danke fürs Spielen!", GameObject.Find("CreditsText").GetComponent<TMP_Text>().text);
        HostInput.Tap(KeyCode.Escape);
        Engine.Step();
        Pointer.Click(GameObject.Find("SettingsButton"));
        Engine.Step();
        Assert.Equal(("Zurück", "Vollbild"), (Label("SettingsBackButton"), Label("Fullscreen")));
        Assert.Equal("Hoch", Quality.options[2].text);
        List<string> missing = LocalizationManager.instance.untranslatedList;

        // Enabled again, a label whose text is no longer the source is left as it is, not translated anew, and the
        // options are translated again from their English originals.
        Pointer.Click(GameObject.Find("SettingsBackButton"));
        Engine.Step();
        Assert.Equal("Neues Spiel", Label("NewGameButton"));
        Pointer.Click(GameObject.Find("SettingsButton"));
        Engine.Step();
        Assert.Equal("Hoch", Quality.options[2].text);
        Assert.Empty(missing.Intersect(new[] { "Neues Spiel", "Hoch" }));

        // The pause menu speaks German too; choosing Japanese there reloads the menu with the Japanese logo.
        Host.Play.OpenShop();
        HostInput.Tap(KeyCode.Escape);
        Engine.Run(0.2f);
        Assert.Equal(("Fortsetzen", "Einstellungen"), (Label("ResumeButton"), Label("PauseSettingsButton")));
        ChooseLanguage(6, "PauseSettingsButton");
        Assert.Equal("MainMenu", Engine.ActiveScene.name);
        Assert.Equal(("ニューゲーム", "logo_jp"), (Label("NewGameButton"), GameObject.Find("Logo").GetComponent<Image>().sprite.name));
    }
}
