using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>J30: effects played by name as clones at base x master x effects volume, the music level, filters and button sounds.</summary>
public class AudioTests : GameTest
{
    /// <summary>
    /// Null when no clone of that name exists, so Assert.Null covers both a sound that never
    /// started and a clone already destroyed.
    /// </summary>
    static AudioSource Clone(string name) => GameObject.Find(name + "(Clone)")?.GetComponent<AudioSource>();

    [Fact]
    public void AnEffectPlaysAsAClonedSourceAtItsScaledVolume()
    {
        Host.Play.OpenShop();
        Save.instance.PlayerPrefs.SetFloat("MasterVolume", 0.5f);
        // The scene is reloaded after the master level is written, so the effect plays with it in
        // place; the expected volume is 0.8 x 0.5 x 0.5 = 0.2.
        Engine.LoadSceneNow("Game");
        Engine.Step();
        GameAudioManager.instance.Play("Wipe");
        Engine.Step();

        AudioSource wipe = Clone("Wipe");
        Assert.True(wipe.isPlaying);
        Assert.Equal(0.8f * 0.5f * 0.5f, wipe.volume, 4);
        // A little over ten seconds later the clone has been destroyed.
        Engine.Run(10.1f);
        Assert.Null(Clone("Wipe"));
    }

    [Fact]
    public void UnknownNamesPlayTheClickAndTheAutismFilterMutesItsSounds()
    {
        Host.Play.OpenShop();
        GameAudioManager.instance.Play("NoSuchSound");
        Assert.NotNull(Clone("UIGeneralClickPositive"));

        // With the filter on, neither the by-name call nor the call with a source object creates a
        // clone.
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
        // The levels are written through a throwaway Save that is destroyed before the shop opens.
        Object.DestroyImmediate(save.gameObject);
        Host.Play.OpenShop();
        Music music = GameObject.Find("Music").GetComponent<Music>();
        // At start the music is at full volume 1 despite the master level of 8. After the settings
        // call, the 8 counts as 0.8, giving 0.8 x 0.5 = 0.4.
        Assert.Equal(1f, music.source.volume);

        music.OnAudioSettingsChanged();
        Assert.Equal(0.8f * 0.5f, music.source.volume, 4);
    }

    [Fact]
    public void MenuButtonsPlayTheirOwnSounds()
    {
        Host.Boot.Start();
        Engine.Step();
        // Each button plays its own clip: NewGameButton plays "NewGame" and QuitButton plays
        // "ButtonClicked".
        Pointer.Down(GameObject.Find("NewGameButton"));
        Pointer.Down(GameObject.Find("QuitButton"));
        Assert.NotNull(Clone("NewGame"));
        Assert.NotNull(Clone("ButtonClicked"));
    }

    [Fact]
    public void HoveringAnObjectGrowsItAndPlaysItsSound()
    {
        Host.Play.OpenShop(difficulty: null);
        Host.Play.GoTo(GameManager.Instance.craftingStationParent);
        GameObject mortar = GameObject.Find("Mortar");
        Pointer.Enter(mortar);
        // 0.2 s is enough for the hover to grow the mortar to scale 1.05, and after the exit to
        // shrink it back to 1.
        Engine.Run(0.2f);

        Assert.NotNull(Clone("Pestle&MortarHover"));
        Assert.Equal(1.05f, mortar.transform.localScale.x, 3);
        Pointer.Exit();
        Engine.Run(0.2f);
        Assert.Equal(1f, mortar.transform.localScale.x, 3);
    }

    [Fact]
    public void EnteringTheStationDressesItAndFlagsTheOpenOrdersByKind()
    {
        Host.Play.OpenShop(difficulty: null);
        GameManager m = GameManager.Instance;
        // Two order notes are placed on the first customer slot and accepted by clicks. The
        // asserted alerts show that these recipes open only the cauldron and enchantment kinds.
        foreach (int recipe in new[] { 4001, 4012 })
        {
            GameObject note = Object.Instantiate(m.orderPrefab, m.customerTargetSlots[0]);
            note.GetComponent<RecipeInfo>().recipe = m.recipes.GetRecipeById(recipe);
            note.GetComponent<RecipeInfo>().daysLeft = 2;
            Engine.Step();
            Pointer.Click(note);
            Engine.Run(0.6f);
        }
        Save.instance.Game.SetFamiliarSpriteId(3);
        UnlockablesManager.Instance.unlockedUnlockables.Add(100402);
        Host.Play.GoTo(m.craftingStationParent);

        var station = m.craftingStationParent.GetComponent<CraftingStationAudioManager>();
        Assert.True(station.unlockable100402.activeSelf);
        Assert.False(station.unlockable100802.activeSelf);
        Assert.Equal((true, true, false, false), (station.alertCauldron.activeSelf, station.alertEnchantment.activeSelf, station.alertWand.activeSelf, station.alertPoison.activeSelf));
        // The familiar's skeleton is found by name, or else as the familiar's first child; sprite
        // id 3 must give the skin "tekir".
        Assert.Equal("tekir", GameObject.Find("SkeletonGraphic (Familiar)") == null
            ? m.familiar.transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().Skeleton.Skin.Name
            : GameObject.Find("SkeletonGraphic (Familiar)").GetComponent<Spine.Unity.SkeletonGraphic>().Skeleton.Skin.Name);
        Assert.StartsWith("Crafting Station", Music.instance.source.clip.name);
        Assert.Equal(m.day, m.stationLastInteractedDay);
    }
}
