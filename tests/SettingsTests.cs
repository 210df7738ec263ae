/*
 * Checks that saved preferences are applied at boot and that each control on the settings screen
 * writes its preference and changes what it drives: audio volumes, quality settings, screen mode,
 * render pipeline, input icon and camera. Tests that need preferences before boot write them
 * through their own Save, before Host.Boot.Start. BootMenu starts the game and steps one frame so
 * the main menu's Start runs. OpenSettings clicks a button and steps so the panel is active before
 * Control looks up its named components.
 */
using System;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

/// <summary>J01: the saved preferences at boot and the settings screen's handlers.</summary>
public class SettingsTests : GameTest
{
    static T Control<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    static void OpenSettings(string button = "SettingsButton")
    {
        Pointer.Click(GameObject.Find(button));
        Engine.Step();
    }

    static void BootMenu()
    {
        Host.Boot.Start();
        Engine.Step();
    }

    [Fact]
    public void BootAppliesTheSavedPreferences()
    {
        // These values are written before boot, so Initilize.Awake has them to apply.
        JsonPlayerPrefs prefs = new GameObject("Save").AddComponent<Save>().PlayerPrefs;
        prefs.SetInt("Fullscreen", 0);
        prefs.SetInt("windowedWidth", 1280);
        prefs.SetInt("windowedHeight", 720);
        prefs.SetInt("VSync", 0);
        prefs.SetInt("ShadowQuality", 1);
        prefs.SetInt("PostProcessing", 1);
        prefs.SetInt("GraphicsQuality", 1);

        // Initilize.Awake: a plain Settings boots what the prefs say (it has no pipeline assets).
        Host.Boot.Start();
        // Fullscreen 0 together with the stored width and height gives a 1280 by 720 windowed
        // screen.
        Assert.Equal((1280, 720, FullScreenMode.Windowed), (Screen.width, Screen.height, Screen.fullScreenMode));
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Equal(ShadowQuality.HardOnly, QualitySettings.shadows);
        // PostProcessing level 1 maps to a volume weight of 0.7, the same mapping
        // ShadowAndPostProcessingLevels walks through.
        Assert.Equal(0.7f, GameObject.Find("Global Volume").GetComponent<Volume>().weight);
        Assert.Null(QualitySettings.renderPipeline);

        // Menu.Start opens the settings' first tab: the controls show the prefs and the pipeline follows.
        Engine.Step();
        // GraphicsQuality 1 selects the pipeline asset named "Medium", once Menu.Start has run in
        // the stepped frame.
        Assert.Equal("Medium", QualitySettings.renderPipeline.name);
        OpenSettings();
        Assert.False(Control<Toggle>("Fullscreen").isOn);
        Assert.Equal(1, Control<TMP_Dropdown>("ShadowQuality").value);
        // Only the first tab has a Highlight object, so the settings open on tab 0.
        Assert.True(GameObject.Find("SettingsTab0/Highlight") != null && GameObject.Find("SettingsTab1/Highlight") == null);
    }

    [Fact]
    public void EachHandlerChangesItsPreferenceAndWhatItDrives()
    {
        BootMenu();
        OpenSettings();
        JsonPlayerPrefs prefs = Save.instance.PlayerPrefs;

        Control<Slider>("MasterVolume").value = 0.5f;
        Control<Slider>("TrackVolume").value = 0.4f;
        Control<Slider>("SoundEffects").value = 0.6f;
        Control<Slider>("SpeechVolume").value = 0.8f;
        // Master volume scales each channel: 0.5 × 0.4 = 0.2 for music, 0.5 × 0.6 = 0.3 for click
        // effects and 0.5 × 0.8 = 0.4 for speech. The 3 is the decimal precision of the
        // comparison.
        Assert.Equal(0.2f, GameObject.Find("Music").GetComponent<AudioSource>().volume, 3);
        Assert.Equal(0.3f, GameObject.Find("SFX/Click").GetComponent<AudioSource>().volume, 3);
        Assert.Equal(0.4f, GameObject.Find("Speech").GetComponent<AudioSource>().volume, 3);

        // Each toggle is clicked once, which flips it. Tutorial goes from 1 to 0, the two filters
        // go from 0 to 1, VSync goes to 0 and Fullscreen turns off.
        foreach (string toggle in new[] { "TutorialToggle", "LessAnimationsToggle", "AutismFilter", "VSync", "Fullscreen" })
            Pointer.Click(GameObject.Find(toggle));
        Assert.Equal((0, 1, 1, 0), (prefs.GetInt("TutorialToggle"), prefs.GetInt("LessAnimationsToggle"), prefs.GetInt("AutismFilter"), prefs.GetInt("VSync")));
        Assert.Equal(0, QualitySettings.vSyncCount);
        // Leaving fullscreen in this test gives a 1600 by 900 window.
        Assert.Equal((1600, 900, FullScreenMode.Windowed), (Screen.width, Screen.height, Screen.fullScreenMode));

        // The player resizes the window: the new size is kept for the next windowed start.
        Screen.SetResolution(1280, 720, false);
        // The size is picked up during a stepped frame, not at the moment the resolution is set.
        Engine.Step();
        Assert.Equal((1280, 720), (prefs.GetInt("windowedWidth"), prefs.GetInt("windowedHeight")));

        Control<TMP_Dropdown>("VFXQuality").value = 1;
        Control<TMP_Dropdown>("GraphicsQuality").value = 0;
        Control<TMP_Dropdown>("InputDevice").value = 2;
        // The InputDevice dropdown stores its value under the key "InputMode".
        Assert.Equal((1, 0, 2), (prefs.GetInt("VFXQuality"), prefs.GetInt("GraphicsQuality"), prefs.GetInt("InputMode")));
        Assert.Equal("Low", QualitySettings.renderPipeline.name);
        // Input mode 2 shows the "playstation" icon, and GraphicsQuality 0 switched the pipeline
        // to "Low".
        Assert.Equal("playstation", Control<Image>("ControlIcon").sprite.name);
    }

    [Fact]
    public void ANewLanguageSavesAndReloadsTheMenuOnce()
    {
        BootMenu();
        OpenSettings();
        Menu first = Menu.instance;
        Control<TMP_Dropdown>("Language").value = 3;
        // The language preference reaches Preferences.json at once, before any reload.
        Assert.Contains("\"Language\"", System.IO.File.ReadAllText(System.IO.Path.Combine(DataFolder, "Preferences.json")));

        // The reload happens during the next frame, so Menu.instance becomes a new object.
        Engine.Step();
        Menu reloaded = Menu.instance;
        Assert.NotSame(first, reloaded);
        // The reloaded settings set the dropdown to the saved language: the same value, so no further reload.
        Engine.Run(1f);
        Assert.Same(reloaded, Menu.instance);
        Assert.Equal(3, Save.instance.PlayerPrefs.GetInt("Language"));
    }

    [Fact]
    public void ShadowAndPostProcessingLevels()
    {
        BootMenu();
        OpenSettings();
        var shadows = Control<TMP_Dropdown>("ShadowQuality");
        var post = Control<TMP_Dropdown>("PostProcessing");
        Volume volume = GameObject.Find("Global Volume").GetComponent<Volume>();
        var seen = new (ShadowQuality, float)[3];
        // Both dropdowns are set to the same level each pass. Levels 0, 1 and 2 map to no shadows
        // and weight 0, hard shadows and 0.7, and all shadows and 1.
        for (int i = 0; i < 3; i++)
        {
            shadows.value = i;
            post.value = i;
            seen[i] = (QualitySettings.shadows, volume.weight);
        }
        Assert.Equal(new[] { (ShadowQuality.Disable, 0f), (ShadowQuality.HardOnly, 0.7f), (ShadowQuality.All, 1f) }, seen);
    }

    [Fact]
    public void InTheGameTheSettingsDriveTheCameraAndLeavePostProcessingForTheNextBoot()
    {
        // This test runs in the game scene, reached through the pause menu's own settings button.
        Host.Play.OpenShop();
        HostInput.Tap(KeyCode.Escape);
        Engine.Run(0.2f);
        OpenSettings("PauseSettingsButton");
        Control<Slider>("CameraSensitivity").value = 0.8f;
        Control<TMP_Dropdown>("CameraMode").value = 1;
        var camera = RTSCameraTargetController.Instance;
        Assert.Equal((0.8f, true), (camera.cameraSensitivity, camera.FreeformCamera));

        Control<TMP_Dropdown>("PostProcessing").value = 0;
        // The -1 default makes a missing key fail the check. The stored 0 leaves the volume weight
        // at 1 in this scene.
        Assert.Equal(0, Save.instance.PlayerPrefs.GetInt("PostProcessing", -1));
        Assert.Equal(1f, GameObject.Find("Global Volume").GetComponent<Volume>().weight);
    }

    [Fact]
    public void AGraphicsQualityPastThePipelinesIsSwallowedAtBootButThrowsWhenChosen()
    {
        // Level 7 is stored before boot. Boot logs no error for it.
        new GameObject("Save").AddComponent<Save>().PlayerPrefs.SetInt("GraphicsQuality", 7);
        BootMenu();
        Assert.Empty(Engine.Errors);

        OpenSettings();
        var quality = Control<TMP_Dropdown>("GraphicsQuality");
        // An extra option lets the dropdown accept value 3. Choosing it logs one
        // IndexOutOfRangeException, yet the preference is still saved as 3.
        quality.options.Add(new TMP_Dropdown.OptionData("Ultra"));
        quality.value = 3;
        Exception e = Assert.Single(Engine.Errors);
        Assert.IsType<IndexOutOfRangeException>(e);
        Engine.Errors.Clear();
        Assert.Equal(3, Save.instance.PlayerPrefs.GetInt("GraphicsQuality"));
    }
}
