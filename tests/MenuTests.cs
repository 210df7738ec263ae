/*
 * Drives the main menu and the first moments of a run through a booted host by clicking objects
 * found by name and advancing the engine clock. It then asserts which screen is showing, which
 * scene is loaded and whether the save file on disk still exists. Shown and Click are the shared
 * lookups. Shown requires exactly one listed panel to be active, so two open at once fails. Most
 * tests boot and Step once so the menu's first frame has run before any click. The save file at
 * GameFile carries state between steps: it is written to fake a saved run, then checked for being
 * kept or deleted.
 */
using System.IO;
using System.Linq;
using Spine.Unity;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J02: the menu's screens, new game, difficulty, level, give up and game over; J31: the new game's sign and familiar.</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Every panel Shown can report. Assert.Single fails if none or several are active, and
    /// GameObject.Find sees only active objects, so a closed panel counts as absent.
    /// </summary>
    static readonly string[] ScreenNames = { "MainPanel", "PlanetPanel", "CreditsPanel", "SettingsPanel", "PausePanel", "LoadingPanel", "SettlersPanel", "GlossaryPanel" };

    /// <summary>
    /// The run's save file inside the test's data folder. BootWithASave writes it, and several
    /// tests assert that a menu action kept or deleted it.
    /// </summary>
    string GameFile => Path.Combine(DataFolder, "Game.json");

    /// <summary>The one menu screen on show.</summary>
    static string Shown() => Assert.Single(ScreenNames, n => GameObject.Find(n) != null);

    /// <summary>
    /// Find accepts a plain name or a hierarchy path such as "ShopSignFrameButtons/Frame2". It sees
    /// only active objects, so a button must be on show to be clicked.
    /// </summary>
    static void Click(string name) => Pointer.Click(GameObject.Find(name));

    /// <summary>
    /// Writes a minimal save before booting so the menu finds an existing run and offers Continue.
    /// The Step lets boot's first frame run.
    /// </summary>
    void BootWithASave()
    {
        File.WriteAllText(GameFile, "{\"currentDay\":3}");
        Host.Boot.Start();
        Engine.Step();
    }

    [Fact]
    public void NewGameLoadsTheShopAndTheChosenDifficultyStartsCustomers()
    {
        Host.Boot.Start();
        Engine.Step();
        Assert.Equal("MainPanel", Shown());
        Assert.Null(GameObject.Find("ContinueButton"));
        Host.Play.SetTutorial(false);

        Click("NewGameButton");
        Assert.Equal("LoadingPanel", Shown());
        // After 2.8 s the menu scene is still loaded, and the game scene must follow within
        // another 0.5 s. This pins the new-game load to between 2.8 and 3.3 seconds.
        Engine.Run(2.8f);
        Assert.Equal("MainMenu", Engine.ActiveScene.name);
        Assert.True(Engine.RunUntil(() => Engine.ActiveScene.name == "Game", 0.5f));
        Engine.Step();
        // In a fresh run, the fourth active shop slot must hold upgrade 5038.
        Assert.Equal(5038, GameObject.Find("ACTIVE4").GetComponentInChildren<ShopUpgradeInfo>().shopUpgrade.Id);

        Host.Play.ChooseDifficulty("Tough");
        GameManager m = GameManager.Instance;
        // The tuple checks mode and rate together: choosing Tough sets the customer spawn rate to
        // 5.5.
        Assert.Equal(("Tough", 5.5f), (m.currentDifficultyMode, m.customerSpawner.customerSpawnRate));
        // A customer counts as spawned once any slot has a child object.
        Assert.True(Engine.RunUntil(() => m.customerSpawner.customerSlots.Any(s => s.childCount > 0), 3f));
    }

    [Fact]
    public void AReturnToTheMainMenuBootsOnTheLoadingScreen()
    {
        Host.Boot.Start();
        // The flag is set after Start but before the first Step. The menu's first frame reads it,
        // opens on the loading screen and clears it.
        Menu.instance.returnToMainMenu = true;
        Engine.Step();
        Assert.Equal("LoadingPanel", Shown());
        Assert.False(Menu.instance.returnToMainMenu);
    }

    [Fact]
    public void NewGameOverASaveAsksFirst()
    {
        BootWithASave();
        Assert.NotNull(GameObject.Find("ContinueButton"));

        Click("NewGameButton");
        // Four seconds is past the 3.3 s a plain new game needs to load. Still being in the menu
        // shows the warning held the load back.
        Engine.Run(4f);
        Assert.NotNull(GameObject.Find("NewGameWarningPanel"));
        Assert.Equal(("MainMenu", "MainPanel"), (Engine.ActiveScene.name, Shown()));
        Assert.True(File.Exists(GameFile));

        // Back closes the warning and keeps the save; a second New Game asks again.
        Click("BackNewGame");
        Assert.Null(GameObject.Find("NewGameWarningPanel"));
        Assert.Equal("MainPanel", Shown());
        Assert.True(File.Exists(GameFile));
        Click("NewGameButton");
        Click("ConfirmNewGame");
        // Confirming deletes the save before the scene change. The new run starts at day 1, not at
        // the saved day 3.
        Assert.False(File.Exists(GameFile));
        Assert.True(Engine.RunUntil(() => Engine.ActiveScene.name == "Game", 3.5f));
        Engine.Step();
        Assert.Equal(1, GameManager.Instance.day);
    }

    [Fact]
    public void TheTestKeyAddsExperienceAndLevels()
    {
        Host.Boot.Start();
        Engine.Step();
        HostInput.Tap(KeyCode.F1);
        Engine.Run(0.2f);
        LevelManager level = LevelManager.instance;
        // One tap of F1 stores 5000 experience in the player prefs and uploads the same 5000 as
        // the score.
        Assert.Equal((5000, 5000), (Save.instance.PlayerPrefs.GetInt("exp"), SteamLeaderboards.instance.UploadedScore));
        Assert.Equal(level.CalculateLevel(5000), level.GetLevel());
        // Fixed points of the curve: level 2 needs 56 experience, 56 experience is exactly level
        // 2, and 0 experience is level 1, so levels start at 1.
        Assert.Equal((56, 2, 1), (level.CalculateExp(2), level.CalculateLevel(56), level.CalculateLevel(0)));
    }

    [Fact]
    public void TheDemoAddsNoExperienceButSaves()
    {
        // Calling Setup before Start boots the demo build. F1 there still writes the exp key, but
        // the level manager keeps 0 experience.
        Host.Boot.Setup(DataFolder, "1.0.0-demo");
        Host.Boot.Start();
        Engine.Step();
        HostInput.Tap(KeyCode.F1);
        Engine.Run(0.2f);
        Assert.True(Save.instance.PlayerPrefs.HasKey("exp"));
        Assert.Equal(0, LevelManager.instance.GetExp());
    }

    [Fact]
    public void GiveUpFiresOnlyAfterTheHold()
    {
        BootWithASave();
        GameObject giveUp = GameObject.Find("GiveUpButton");
        Pointer.Enter(giveUp);
        Assert.NotNull(GameObject.Find("HoldIndicator"));
        // Pointer.Down returns the press, which Pointer.Up needs to end that same press.
        GameObject press = Pointer.Down(giveUp);
        // A 1.5 s hold released early does nothing: the menu stays and the save survives. The
        // later 2.2 s hold fires, so the required hold lies between the two.
        Engine.Run(1.5f);
        Pointer.Up(giveUp, press);
        Engine.Run(1f);
        Assert.Equal("MainPanel", Shown());
        Assert.True(File.Exists(GameFile));

        press = Pointer.Down(giveUp);
        Engine.Run(2.2f);
        Assert.Equal("LoadingPanel", Shown());
        Assert.False(File.Exists(GameFile));
        Menu before = Menu.instance;
        // Giving up reloads the menu scene, marked by a different Menu.instance. After the reload
        // no Continue button is offered because the save is gone.
        Assert.True(Engine.RunUntil(() => Menu.instance != before, 3.5f));
        Engine.Step();
        Assert.Null(GameObject.Find("ContinueButton"));
    }

    [Fact]
    public void ReputationAtZeroEndsTheRunAndRetryStartsOver()
    {
        Host.Play.OpenShop();
        GameManager m = GameManager.Instance;
        Assert.True(Engine.RunUntil(() => m.customerSpawner.customerSlots.Any(s => s.childCount > 0), 5f));
        Save.instance.SaveAll();

        // r -= r + 5 leaves -5 for any r; for example, 50 becomes -5. The assertions below expect
        // it to read and display as 0 and to end the run.
        m.reputationAmount -= m.reputationAmount + 5;
        m.UpdateReputationAmountText();
        Engine.Run(1f);
        Assert.Equal((0, "0"), (m.reputationAmount, m.reputationAmountText.text));
        // The game over panel is fully opaque and the shop timer is disabled, so the day clock
        // stops.
        Assert.Equal(1f, GameObject.Find("GameOverPanel").GetComponent<CanvasGroup>().alpha);
        Assert.False(m.shopParent.GetComponent<ShopTimer>().enabled);
        // After 20 s every customer slot is empty: customers already present leave and no new ones
        // arrive.
        Engine.Run(20f);
        Assert.All(m.customerSpawner.customerSlots, s => Assert.Equal(0, s.childCount));

        Click("RetryButton");
        // Retry deletes the save immediately, and one Step later the menu scene is active.
        Assert.False(File.Exists(GameFile));
        Engine.Step();
        Assert.Equal("MainMenu", Engine.ActiveScene.name);
    }

    [Fact]
    public void NewGameCustomizationDressesTheShop()
    {
        Host.Play.OpenShop();
        Click("ShopSignFrameButtons/Frame2");
        Click("ShopSignIconButtons/Icon3");
        Click("FamiliarButtons/Familiar3");
        // Frame2, Icon3 and Familiar3 give the sprite names checked here; the familiar preview is
        // the tekir sprite.
        Assert.Equal(("sign_frame2", "sign_icon3", "tekir"), (Sprite("SignFramePreview"), Sprite("SignIconPreview"), Sprite("FamiliarPreview")));
        Assert.Equal("Pix", GameObject.Find("FamiliarName").GetComponent<TMP_Text>().text);
        GameData game = Save.instance.Game;
        // The same choices are stored in the run's GameData as ids 2, 3 and 3.
        Assert.Equal((2, 3, 3), (game.GetShopSignFrameId(), game.GetShopSignIconId(), game.GetFamiliarSpriteId()));

        Click("CustomizationContinueButton");
        // Continue closes the panel within a second and applies the choices to the shop sign
        // images and the familiar's Spine skin.
        Assert.True(Engine.RunUntil(() => GameObject.Find("CustomizationPanel") == null, 1f));
        Assert.Equal(("sign_frame2", "sign_icon3"), (Sprite("ShopSign/ShopSignFrame"), Sprite("ShopSign/ShopSignIcon")));
        Assert.Equal("tekir", GameObject.Find("Familiar/SkeletonGraphic (Familiar)").GetComponent<SkeletonGraphic>().Skeleton.Skin.Name);

        // The choice reaches disk with the run's save on quit.
        Assert.False(File.Exists(GameFile));
        Engine.Quit();
        Assert.Contains("\"shopSignFrameId\":2", File.ReadAllText(GameFile));
    }

    /// <summary>
    /// Name of the sprite on the named object's Image. It throws if the object, the Image or the
    /// sprite is missing.
    /// </summary>
    static string Sprite(string name) => GameObject.Find(name).GetComponent<Image>().sprite.name;

    [Fact]
    public void ASignButtonOutsideTheTwoGroupsChangesNothing()
    {
        Host.Play.OpenShop();
        // This sign button's parent is the panel itself, not the frame or icon group. ChangeSign
        // must leave both ids at 0 and the preview without a sprite.
        var stray = new GameObject("Stray").AddComponent<ShopSignCustomizationButton>();
        stray.transform.SetParent(GameObject.Find("CustomizationPanel").transform);
        stray.ChangeSign();
        Assert.Equal((0, 0), (Save.instance.Game.GetShopSignFrameId(), Save.instance.Game.GetShopSignIconId()));
        Assert.Null(GameObject.Find("SignFramePreview").GetComponent<Image>().sprite);
    }
}
