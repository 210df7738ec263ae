/*
 * Exercises the game's keyboard and pad input through HostInput and engine time. Tap presses a key
 * and then runs 0.1 s so that the game reacts, and Pause opens the shop and presses Escape. The
 * tests cover pausing, game speed and the hide key, the virtual pad cursor and its clamping to the
 * screen, the Steam Deck settings path, the inventory key, pad detection that writes InputMode to
 * the saved prefs, the controls tab, and Enter on the reset dialog. Much of the state is read back
 * from Time.timeScale, from scene objects found by path, and from Save.instance.PlayerPrefs.
 */
using System.IO;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem.UI;
using Xunit;

/// <summary>J32: the keyboard and pad shortcuts of the game, pad detection, the controls tab and Enter on dialogs.</summary>
public class InputTests : GameTest
{
    static void Tap(KeyCode key)
    {
        HostInput.Tap(key);
        Engine.Run(0.1f);
    }

    static void Pause()
    {
        // Passing difficulty null to OpenShop is how every test in this class opens the shop.
        Host.Play.OpenShop(difficulty: null);
        Tap(KeyCode.Escape);
    }

    [Fact]
    public void EscapePausesIntoTheMenuAndTheSpeedAndHideKeysWork()
    {
        Pause();
        Assert.NotNull(GameObject.Find("MenuCanvas/PausePanel"));
        Assert.Null(GameObject.Find("MenuCanvas/MainPanel"));
        Assert.Equal(0f, Time.timeScale);
        // Pausing stops time and enables the music's low-pass filter.
        Assert.True(GameObject.Find("Music").GetComponent<AudioLowPassFilter>().enabled);

        // A second Escape resumes the game, removing the menu canvas and restoring normal speed.
        Tap(KeyCode.Escape);
        Assert.Null(GameObject.Find("MenuCanvas"));
        Assert.Equal(1f, Time.timeScale);

        var speeds = new float[4];
        KeyCode[] keys = { KeyCode.Period, KeyCode.Period, KeyCode.Comma, KeyCode.Slash };
        for (int i = 0; i < keys.Length; i++)
        {
            Tap(keys[i]);
            speeds[i] = Time.timeScale;
        }
        // Trace: Period doubles the speed from 1 to 2 and then to 4, Comma halves it back to 2,
        // and Slash resets it to 1.
        Assert.Equal(new[] { 2f, 4f, 2f, 1f }, speeds);

        CanvasGroup ui = GameObject.Find("GameCanvas").GetComponent<CanvasGroup>();
        HostInput.Press(KeyCode.H);
        Engine.Step();
        // While H is held, the game canvas is invisible and ignores raycasts; releasing H restores
        // both.
        Assert.Equal((0f, false), (ui.alpha, ui.blocksRaycasts));
        HostInput.Release(KeyCode.H);
        Engine.Step();
        Assert.Equal((1f, true), (ui.alpha, ui.blocksRaycasts));
    }

    [Fact]
    public void ThePadMovesTheCursorOntoAButtonAndClicksIt()
    {
        Pause();
        // Up at 400 px a second of real time (the game is paused) for 0.8 s: onto the Resume button at (0, 300).
        var input = GameObject.Find("GameCanvas/Controller").GetComponent<VirtualMouseInput>();
        var mouse = input.virtualMouse;
        HostInput.LeftStick = Vector2.up;
        Engine.Run(0.8f);
        HostInput.LeftStick = Vector2.zero;
        // The cursor starts in the screen's middle, where the camera sees world (0, 0).
        Assert.Equal(860f, mouse.position.value.y, 1);
        Assert.Equal(320f, input.cursorTransform.position.y, 1);
        // The pad's first button clicks whatever lies under the cursor; here that is Resume, which
        // closes the menu and restores normal speed.
        Tap(KeyCode.JoystickButton0);
        Assert.Null(GameObject.Find("MenuCanvas"));
        Assert.Equal(1f, Time.timeScale);

        // The virtual cursor is kept on the screen.
        UnityEngine.InputSystem.LowLevel.InputState.Change(mouse.position, new Vector2(-40f, 5000f));
        Engine.Step();
        // A position of (-40, 5000) is clamped to x 0 and to the screen's height.
        Assert.Equal(new Vector2(0f, Screen.height), mouse.position.value);
    }

    [Fact]
    public void ThePadCursorReachesTheSpeedButtonsAndTheChestBelowThem()
    {
        // Down from the middle: South over the speed buttons (the clear dark-spirit vignette above them takes no
        // click), then on to the chest at (0, -450).
        Host.Play.OpenShop(difficulty: null);
        HostInput.LeftStick = Vector2.down;
        Engine.Run(0.1f);
        // After 0.1 s downward the cursor is over the speed button that sets 8x.
        Tap(KeyCode.JoystickButton0);
        Assert.Equal(8f, Time.timeScale);
        Engine.Run(1f);
        HostInput.LeftStick = Vector2.zero;
        // After another second downward the cursor is on the chest, and clicking it opens the
        // order selection panel.
        Tap(KeyCode.JoystickButton0);
        Assert.NotNull(GameObject.Find("OrderSelectionPanel(Clone)"));
    }

    [Fact]
    public void OnASteamDeckTheSettingsSaveInputModeThreeAndReloadTheMenu()
    {
        Host.Boot.Setup(DataFolder, steamDeck: true);
        Host.Boot.Start();
        Engine.Step();
        Menu before = Menu.instance;
        Pointer.Click(GameObject.Find("SettingsButton"));
        Engine.Step();
        // On a Steam Deck, opening the settings stores InputMode 3 and replaces Menu.instance,
        // which shows that the menu was reloaded.
        Assert.Equal(3, Save.instance.PlayerPrefs.GetInt("InputMode"));
        Assert.NotSame(before, Menu.instance);
    }

    [Fact]
    public void TheIKeyOpensAndClosesTheInventory()
    {
        Host.Play.OpenShop(difficulty: null);
        var inventory = GameObject.Find("Inventory").GetComponent<PanelDrawer>();
        Tap(KeyCode.I);
        Engine.Run(0.3f);
        // After 0.3 s the drawer is open and sits at its openX position; the second press moves it
        // back to closedX.
        Assert.Equal((true, inventory.openX), (inventory.isOpen, inventory.transform.localPosition.x));
        Tap(KeyCode.I);
        Engine.Run(0.3f);
        Assert.Equal((false, inventory.closedX), (inventory.isOpen, inventory.transform.localPosition.x));
    }

    [Fact]
    public void PadDetectionWritesTheInputModeOnlyOnAChangeAndStopsWhilePaused()
    {
        Host.Play.OpenShop(difficulty: null);
        JsonPlayerPrefs prefs = Save.instance.PlayerPrefs;
        HostInput.Joysticks.Add("Xbox Controller");
        // Once a pad is plugged in, InputMode becomes 1 within the 5.5 s that RunUntil allows.
        Assert.True(Engine.RunUntil(() => prefs.GetInt("InputMode") == 1, 5.5f));

        // The player picks the PlayStation icons; with the pad still there the poll leaves the choice.
        Tap(KeyCode.Escape);
        Pointer.Click(GameObject.Find("PauseSettingsButton"));
        GameObject.Find("InputDevice").GetComponent<TMP_Dropdown>().value = 2;
        Pointer.Click(GameObject.Find("SettingsBackButton"));
        Engine.Run(6f);
        // Six seconds later the player's choice of 2 is still stored, because the pad has not
        // changed.
        Assert.Equal(2, prefs.GetInt("InputMode"));

        // Paused, the poll waits: the pad unplugged is seen only after the game goes on.
        Tap(KeyCode.Escape);
        HostInput.Joysticks.Clear();
        Engine.Run(12f);
        Assert.Equal(2, prefs.GetInt("InputMode"));
        Tap(KeyCode.Escape);
        // After resuming, the unplugged pad is noticed and InputMode drops to 0.
        Assert.True(Engine.RunUntil(() => prefs.GetInt("InputMode") == 0, 5.5f));
    }

    [Fact]
    public void TheControlsTabShowsOneScheme()
    {
        Host.Boot.Start();
        Engine.Step();
        Pointer.Click(GameObject.Find("SettingsButton"));
        Engine.Step();
        // The settings tab named "SettingsTab1" is the controls tab, and it opens on the keyboard
        // scheme with that tab's border shown.
        Pointer.Click(GameObject.Find("SettingsTab1"));
        Engine.Step();
        Assert.NotNull(GameObject.Find("KeyboardTab/Border"));
        Assert.NotNull(GameObject.Find("KeyboardScheme"));

        Pointer.Click(GameObject.Find("GamepadTab"));
        // Choosing the gamepad tab swaps both the visible scheme and the border.
        Assert.Equal((false, true), (GameObject.Find("KeyboardScheme") != null, GameObject.Find("GamepadScheme") != null));
        Assert.Equal((false, true), (GameObject.Find("KeyboardTab/Border") != null, GameObject.Find("GamepadTab/Border") != null));
    }

    [Fact]
    public void EnterConfirmsTheResetDialog()
    {
        string game = Path.Combine(DataFolder, "Game.json");
        // Writes a save with some progress so that the reset has something to delete.
        File.WriteAllText(game, "{\"currentDay\":3}");
        Host.Boot.Start();
        Engine.Step();
        Save.instance.PlayerPrefs.SetInt("exp", 300);
        Pointer.Click(GameObject.Find("SettingsButton"));
        Engine.Step();
        Pointer.Click(GameObject.Find("ResetProgressButton"));
        Assert.NotNull(GameObject.Find("WannaReset"));

        Menu before = Menu.instance;
        Tap(KeyCode.Return);
        // Return confirms the reset: the menu reloads, the game file is deleted and the "exp" pref
        // is removed.
        Assert.NotSame(before, Menu.instance);
        Assert.False(File.Exists(game));
        Assert.False(Save.instance.PlayerPrefs.HasKey("exp"));
    }
}
