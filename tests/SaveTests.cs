using System.Collections.Generic;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>J03: preferences (Preferences.json) and the run (Game.json) as a fresh Save reads them back.</summary>
public class SaveTests : GameTest
{
    static Save NewSave() => new GameObject("Save").AddComponent<Save>();

    string GameFile => Path.Combine(DataFolder, "Game.json");

    [Fact]
    public void PreferencesSurviveQuitAndRestart()
    {
        Engine.LoadSceneNow("Game");
        Save save = NewSave();
        Assert.Equal(1, save.PlayerPrefs.GetInt("TutorialToggle"));
        save.PlayerPrefs.SetFloat("MasterVolume", 0.25f);
        File.WriteAllText(GameFile, "{\"currentDay\":3,\"goldAmount\":120,\"ingredientsInInventory\":[2001,2013]}");
        save = NewSave();
        Engine.Quit();

        Save restarted = NewSave();
        Assert.Equal(0.25f, restarted.PlayerPrefs.GetFloat("MasterVolume"));
        Assert.Equal(3, restarted.Game.GetCurrentDay(1));
        Assert.Equal(120, restarted.Game.GetGoldAmount(0));
        Assert.Equal(new List<int> { 2001, 2013 }, restarted.Game.GetIngredientsInInventory(new List<int>()));
    }

    [Fact]
    public void MainMenuWritesPreferencesButNotTheRun()
    {
        Engine.LoadSceneNow("MainMenu");
        NewSave().SaveAll();
        Assert.True(File.Exists(Path.Combine(DataFolder, "Preferences.json")));
        Assert.False(File.Exists(GameFile));
    }

    [Fact]
    public void PreferenceReadsFallBackToTheDefault()
    {
        Save save = NewSave();
        save.PlayerPrefs.SetString("Language", "not a number");
        Assert.Equal(7, save.PlayerPrefs.GetInt("Language", 7));
        Assert.Equal(0.5f, save.PlayerPrefs.GetFloat("Missing", 0.5f));

        // DeleteKey leaves the file as it was until the next save.
        save.PlayerPrefs.DeleteKey("Language");
        Assert.False(save.PlayerPrefs.HasKey("Language"));
        Assert.Equal("not a number", NewSave().PlayerPrefs.GetString("Language"));
    }

    [Fact]
    public void CorruptFilesGiveEmptyStores()
    {
        File.WriteAllText(Path.Combine(DataFolder, "Preferences.json"), "{ not json");
        File.WriteAllText(GameFile, "{\"currentDay\": [");
        Save save = NewSave();
        Assert.False(save.PlayerPrefs.HasKey("Language"));
        Assert.Equal(1, save.Game.GetCurrentDay(1));
    }

    [Fact]
    public void ZeroFalseAndEmptyReadAsUnset()
    {
        File.WriteAllText(GameFile, "{\"currentDay\":0,\"difficultyMode\":\"\",\"didUnlockCoven\":false}");
        Save save = NewSave();
        Assert.Equal(1, save.Game.GetCurrentDay(1));
        Assert.Equal("Normal", save.Game.GetDifficultyMode("Normal"));
        Assert.True(save.Game.GetDidUnlockCoven(true));
    }
}
