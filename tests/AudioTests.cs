using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>J30: effects played by name as clones at base x master x effects volume, the music level, filters and button sounds.</summary>
public class AudioTests : GameTest
{
    static AudioSource Clone(string name) => GameObject.Find(name + "(Clone)")?.GetComponent<AudioSource>();

    [Fact]
    public void AnEffectPlaysAsAClonedSourceAtItsScaledVolume()
    {
        Host.Play.OpenShop();
        Save.instance.PlayerPrefs.SetFloat("MasterVolume", 0.5f);
        Engine.LoadSceneNow("Game");
        Engine.Step();
        GameAudioManager.instance.Play("Wipe");
        Engine.Step();

        AudioSource wipe = Clone("Wipe");
        Assert.True(wipe.isPlaying);
        Assert.Equal(0.8f * 0.5f * 0.5f, wipe.volume, 4);
        Engine.Run(10.1f);
        Assert.Null(Clone("Wipe"));
    }

    [Fact]
    public void UnknownNamesPlayTheClickAndTheAutismFilterMutesItsSounds()
    {
        Host.Play.OpenShop();
        GameAudioManager.instance.Play("NoSuchSound");
        Assert.NotNull(Clone("UIGeneralClickPositive"));

        Save.instance.PlayerPrefs.SetInt("AutismFilter", 1);
        GameAudioManager.instance.Play("ClothHover");
        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Bell").GetComponent<AudioSource>());
        Assert.Null(Clone("ClothHover"));
        Assert.Null(Clone("Bell"));
    }

    [Fact]
    public void SettingsChangesScaleLevelsAboveOneDownButStartDoesNot()
    {
        Save save = new GameObject("Save").AddComponent<Save>();
        save.PlayerPrefs.SetFloat("MasterVolume", 8f);
        save.PlayerPrefs.SetFloat("TrackVolume", 0.5f);
        Object.DestroyImmediate(save.gameObject);
        Host.Play.OpenShop();
        Music music = GameObject.Find("Music").GetComponent<Music>();
        Assert.Equal(1f, music.source.volume);

        music.OnAudioSettingsChanged();
        Assert.Equal(0.8f * 0.5f, music.source.volume, 4);
    }

    [Fact]
    public void MenuButtonsPlayTheirOwnSounds()
    {
        Host.Boot.Start();
        Engine.Step();
        Pointer.Down(GameObject.Find("NewGameButton"));
        Pointer.Down(GameObject.Find("QuitButton"));
        Assert.NotNull(Clone("NewGame"));
        Assert.NotNull(Clone("ButtonClicked"));
    }

    [Fact]
    public void HoveringAnObjectGrowsItAndPlaysItsSound()
    {
        Host.Play.OpenShop(difficulty: null);
        Host.Play.GoTo(GameManager.Instance.covenParent);
        GameObject board = GameObject.Find("QuestBoard");
        Pointer.Enter(board);
        Engine.Run(0.2f);

        Assert.NotNull(Clone("Bulletin Board Hover"));
        Assert.Equal(1.05f, board.transform.localScale.x, 3);
        Pointer.Exit();
        Engine.Run(0.2f);
        Assert.Equal(1f, board.transform.localScale.x, 3);
    }
}
