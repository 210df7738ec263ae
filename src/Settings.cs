/*
 * Drives the settings menu: switching tabs, reading every saved option back into its control, and
 * applying saved graphics choices to the engine. Opening a tab calls BootUISettings, which fills
 * the controls from saved values or defaults. It then calls BootSettings to push window mode,
 * render pipeline, vsync, shadows and post-processing into the engine. Each change handler
 * receives the changed control, writes its value to Save.instance.PlayerPrefs and applies it.
 * Where relevant, it notifies live Music, SFX, Speech, LocalizedText and ControlButton objects or
 * the camera controller. A static instance gives other code access to the most recently awakened
 * Settings.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;
using TMPro;
using System;
using UnityEngine.Rendering;

public class Settings : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so a later Settings object replaces any earlier one.
    /// </summary>
    public static Settings instance { get; private set; }

    /// <summary>
    /// tabs and contents are matched by index, and each tab's first child is shown only on the
    /// selected tab.
    /// </summary>
    public GameObject[] tabs;
    public GameObject[] contents;

    [Space]
    [Header("Gameplay")]
    [SerializeField] TMP_Dropdown Language;
    [SerializeField] UnityEngine.UI.Toggle TutorialToggle;
    [SerializeField] UnityEngine.UI.Toggle LessAnimationsToggle;
    [SerializeField] TMP_Dropdown InputDevice;
    [SerializeField] UnityEngine.UI.Slider CameraSensitivity;
    [SerializeField] TMP_Dropdown CameraMode;

    [Space]
    [Header("Audio")]
    [SerializeField] UnityEngine.UI.Slider MasterVolume;
    [SerializeField] UnityEngine.UI.Slider TrackVolume;
    [SerializeField] UnityEngine.UI.Slider SoundEffects;
    [SerializeField] UnityEngine.UI.Slider SpeechVolume;
    [SerializeField] UnityEngine.UI.Toggle AutismFilter;

    [Space]
    [Header("Controls")]
    [Header("Graphics")]
    [SerializeField] UnityEngine.UI.Toggle Fullscreen;
    [SerializeField] TMP_Dropdown GraphicsQuality;
    [SerializeField] UnityEngine.UI.Toggle VSync;
    [SerializeField] TMP_Dropdown ShadowQuality;
    [SerializeField] TMP_Dropdown VFXQuality;
    [SerializeField] TMP_Dropdown PostProcessing;

    [Space]
    [Header("UPR Setting Scriptables")]
    public RenderPipelineAsset[] RenderPipelineAssets;

    [Space]
    [Header("Other")]
    [SerializeField] ControlButton[] ControlButtons;
    /// <summary>
    /// Optional: the camera handlers skip it when it is not assigned.
    /// </summary>
    [SerializeField] RTSCameraTargetController Controller;

    void Awake()
    {
        instance = this;
    }
    
    // Start is called before the first frame update
    void Start()
    {
        // Opening tab 0 also loads all saved values into the controls.
        OpenPanel(0);
    } 

    void BootUISettings()
    {
        // With Steam available, a player who never picked a language defaults to the Steam
        // language index instead of 0.
        if(SteamManager.s_instance != null)
        {
            Language.value = Save.instance.PlayerPrefs.GetInt("Language", SteamManager.s_instance.GetLanguageIndex());
        } else
        {
            Language.value = Save.instance.PlayerPrefs.GetInt("Language", 0);
        }
        // Toggles are stored as 1 or 0; tutorial and fullscreen default to on, and less animations
        // and the filter default to off.
        TutorialToggle.isOn = Save.instance.PlayerPrefs.GetInt("TutorialToggle", 1) == 1 ? true : false;
        LessAnimationsToggle.isOn = Save.instance.PlayerPrefs.GetInt("LessAnimationsToggle", 0) == 1 ? true : false;
        InputDevice.value = Save.instance.PlayerPrefs.GetInt("InputMode", 0);
        CameraSensitivity.value = Save.instance.PlayerPrefs.GetFloat("CameraSensitivity", 0.5f);
        CameraMode.value = Save.instance.PlayerPrefs.GetInt("CameraMode", 0);

        MasterVolume.value = Save.instance.PlayerPrefs.GetFloat("MasterVolume", 1f);
        TrackVolume.value = Save.instance.PlayerPrefs.GetFloat("TrackVolume", 0.5f);
        SoundEffects.value = Save.instance.PlayerPrefs.GetFloat("SoundEffects", 0.5f);
        SpeechVolume.value = Save.instance.PlayerPrefs.GetFloat("SpeechVolume", 0.5f);
        AutismFilter.isOn = Save.instance.PlayerPrefs.GetInt("AutismFilter", 0) == 1 ? true : false;

        Fullscreen.isOn = Save.instance.PlayerPrefs.GetInt("Fullscreen", 1) == 1 ? true : false;
        GraphicsQuality.value = Save.instance.PlayerPrefs.GetInt("GraphicsQuality", 2);
        // The stored VSync integer is used directly as QualitySettings.vSyncCount, so 1 syncs
        // every frame and 0 turns syncing off.
        int VSyncInt = Save.instance.PlayerPrefs.GetInt("VSync", 1);
        VSync.isOn = VSyncInt == 1 ? true : false;
        QualitySettings.vSyncCount = VSyncInt;
        // Fixed at 60 whatever is saved; Unity ignores this target while vSyncCount is nonzero.
        Application.targetFrameRate = 60;
        ShadowQuality.value = Save.instance.PlayerPrefs.GetInt("ShadowQuality", 2);
        VFXQuality.value = Save.instance.PlayerPrefs.GetInt("VFXQuality", 2);
        PostProcessing.value = Save.instance.PlayerPrefs.GetInt("PostProcessing", 2);



        // Applies the saved values to the engine after the controls are filled.
        BootSettings();
    }

    /// <summary>
    /// Everything is saved before the MainMenu scene replaces the current one.
    /// </summary>
    public void ChangeLanguageSendToMainMenu()
    {
        Save.instance.SaveAll();
        SceneManager.LoadScene("MainMenu");
    }

    public void BootSettings()
    {
        // Missing keys fall back to the same defaults as BootUISettings: fullscreen on, graphics
        // quality 2, vsync 1, shadows 2 and post-processing 2.
        SetWindowMode(Save.instance.PlayerPrefs.GetInt("Fullscreen", 1) == 1 ? true : false);
        int GraphicsQualityInt = Save.instance.PlayerPrefs.GetInt("GraphicsQuality", 2);
        // An index outside RenderPipelineAssets throws, and the empty catch swallows it, leaving
        // the current pipeline in place.
        try
        {
            GraphicsSettings.defaultRenderPipeline = RenderPipelineAssets[GraphicsQualityInt];
            QualitySettings.renderPipeline = RenderPipelineAssets[GraphicsQualityInt];
        } catch (Exception)
        {

        }
        QualitySettings.vSyncCount = Save.instance.PlayerPrefs.GetInt("VSync", 1);
        int ShadowQualityInt = Save.instance.PlayerPrefs.GetInt("ShadowQuality", 2);

        // 0 disables shadows, 1 allows hard shadows only, and any other value allows all shadows.
        switch (ShadowQualityInt)
        {
            case 0:
                QualitySettings.shadows = UnityEngine.ShadowQuality.Disable;
                break;
            case 1:
                QualitySettings.shadows = UnityEngine.ShadowQuality.HardOnly;
                break;
            default:
                QualitySettings.shadows = UnityEngine.ShadowQuality.All;
                break;
        }

        int VFXQuality = Save.instance.PlayerPrefs.GetInt("VFXQuality", 2);
        
        int PostProcessingInt = Save.instance.PlayerPrefs.GetInt("PostProcessing", 2);

        // Sets the weight of the Volume on Global Volume: 0 gives 0, 2 gives 1, and any other
        // value such as 1 gives 0.7. Nothing happens when no active object has that name.
        if(PostProcessingInt == 0)
        {
            if (GameObject.Find("Global Volume"))
                GameObject.Find("Global Volume").GetComponent<Volume>().weight = 0;
        } else
        {
            if (GameObject.Find("Global Volume"))
                GameObject.Find("Global Volume").GetComponent<Volume>().weight = PostProcessingInt == 2 ? 1 : 0.7f;
        }
    }

    public void OpenPanel(int index)
    {
        // All content panels are hidden before the chosen one is shown; an index past contents or
        // tabs throws.
        foreach(var item in contents)
        {
            item.SetActive(false);
        }
        contents[index].SetActive(true);


        foreach(var item in tabs)
        {
            item.transform.GetChild(0).gameObject.SetActive(false);
        }
        tabs[index].transform.GetChild(0).gameObject.SetActive(true);
        // Refilled on every tab switch so each page shows the saved values.
        BootUISettings();
    }

    public void Settings_GamePlay_ChangeLanguage(TMP_Dropdown change)
    {
        // The -1 default makes a first-ever choice always count as a change. For example, stored 1
        // and chosen 1 only refreshes texts. Stored 1 and chosen 2 also saves and reloads the main
        // menu.
        int currentLanguage = Save.instance.PlayerPrefs.GetInt("Language", -1);
        Save.instance.PlayerPrefs.SetInt("Language", change.value);

        // Calling OnEnable on every LocalizedText found makes the visible texts refresh at once.
        LocalizedText[] objectsWithLocalization = (LocalizedText[]) FindObjectsOfType(typeof(LocalizedText));
        foreach(var item in objectsWithLocalization)
        {
            item.OnEnable();
        }

        if(currentLanguage != change.value)
        {
            ChangeLanguageSendToMainMenu();
        }
    } 

    public void Settings_GamePlay_ChangeTutorialToggle(UnityEngine.UI.Toggle change)
    {
        Save.instance.PlayerPrefs.SetInt("TutorialToggle", change.isOn ? 1 : 0);
        var tutorialToggle = Save.instance.PlayerPrefs.GetInt("TutorialToggle", 0);
    }

    public void Settings_GamePlay_ChangeLessAnimationsToggle(UnityEngine.UI.Toggle change)
    {
        Save.instance.PlayerPrefs.SetInt("LessAnimationsToggle", change.isOn ? 1 : 0);
    }

    public void Settings_GamePlay_ChangeInputMode(TMP_Dropdown change)
    {
        Save.instance.PlayerPrefs.SetInt("InputMode", change.value);
        
        // Each ControlButton is refreshed through OnEnable so it reflects the new input mode.
        foreach(ControlButton button in ControlButtons)
        {
            button.OnEnable();
        }
    }

    public void Settings_GamePlay_ChangeCameraSensitivity(UnityEngine.UI.Slider change)
    {
        Save.instance.PlayerPrefs.SetFloat("CameraSensitivity", change.value);
        if (Controller)
        {
            Controller.ChangeCameraSensitivity(change.value);
        }
    }

    public void Settings_GamePlay_ChangeCameraMode(TMP_Dropdown change)
    {
        Save.instance.PlayerPrefs.SetInt("CameraMode", change.value);
        if (Controller)
        {
            // Only option 1 turns the freeform camera on; every other option turns it off.
            Controller.FreeformCamera = change.value == 1 ? true : false;
        }
    }

    public void Settings_Audio_ChangeMasterVolume(UnityEngine.UI.Slider change)
    {
        float volume = change.value;

        Save.instance.PlayerPrefs.SetFloat("MasterVolume", volume);

        // Master volume affects all three groups, so every Music, SFX and Speech object found is
        // told to reread its settings. The track, effects and speech handlers each notify only
        // their own group.
        Music[] music = FindObjectsOfType<Music>();
        if (music.Length > 0)
        {
            foreach (Music gameObject in music)
            {
                gameObject.OnAudioSettingsChanged();
            }
        }

        SFX[] sfxs = FindObjectsOfType<SFX>();
        if (sfxs.Length > 0)
        {
            foreach (SFX sfx in sfxs)
            {
                sfx.OnAudioSettingsChanged();
            }
        }

        Speech[] speech = FindObjectsOfType<Speech>();
        if(speech.Length > 0)
        {
            foreach(Speech gameObject in speech)
            {
                gameObject.OnAudioSettingsChanged();
            }
        }
    }

    public void Settings_Audio_ChangeTrackVolume(UnityEngine.UI.Slider change)
    {
        Save.instance.PlayerPrefs.SetFloat("TrackVolume", change.value);

        Music[] music = FindObjectsOfType<Music>();
        if (music.Length > 0)
        {
            foreach (Music gameObject in music)
            {
                gameObject.OnAudioSettingsChanged();
            }
        }
    }

    public void Settings_Audio_ChangeSoundEffects(UnityEngine.UI.Slider change)
    {
        Save.instance.PlayerPrefs.SetFloat("SoundEffects", change.value);
        SFX[] sfxObjects = FindObjectsOfType<SFX>();
            if (sfxObjects.Length > 0)
            {
                foreach (SFX gameObject in sfxObjects)
                {
                    gameObject.OnAudioSettingsChanged();
                }
            }
    }

    public void Settings_Audio_ChangeSpeechVolume(UnityEngine.UI.Slider change) {
        Save.instance.PlayerPrefs.SetFloat("SpeechVolume", change.value);
        Speech[] speechObjects = FindObjectsOfType<Speech>();

        if(speechObjects.Length > 0)
        {
            foreach (var item in speechObjects)
            {
                item.OnAudioSettingsChanged();
            }
        }
    }

    public void Settings_Audio_ChangeAutismToggle(UnityEngine.UI.Toggle change)
    {
        Save.instance.PlayerPrefs.SetInt("AutismFilter", change.isOn ? 1 : 0);

        var autismToggle = Save.instance.PlayerPrefs.GetInt("AutismFilter", 0);
    }

    public void Settings_Graphics_ChangeFullscreen(UnityEngine.UI.Toggle change)
    {
        Save.instance.PlayerPrefs.SetInt("Fullscreen", change.isOn ? 1 : 0);

        if (change.isOn == true)
        {
            SetWindowMode(true);
        }
        else
        {
            SetWindowMode(false);
        }
    }

    /// <summary>
    /// Fullscreen uses the current resolution in borderless window mode. Windowed mode uses the
    /// saved windowedWidth and windowedHeight, defaulting to 1600 by 900. Both request 60 Hz.
    /// </summary>
    private static void SetWindowMode(bool value)
    {
        if (value == true)
        {
            Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
            var res = Screen.currentResolution;
            Screen.SetResolution(res.width, res.height, FullScreenMode.FullScreenWindow, 60);
        }
        else
        {
            var width = Save.instance.PlayerPrefs.GetInt("windowedWidth", 1600);
            var height = Save.instance.PlayerPrefs.GetInt("windowedHeight", 900);
            Screen.fullScreenMode = FullScreenMode.Windowed;
            Screen.SetResolution(width, height, false, 60);
        }
    }

    public void Settings_Graphics_ChangeGraphicsQuality(TMP_Dropdown change)
    {
        Save.instance.PlayerPrefs.SetInt("GraphicsQuality", change.value);
        Debug.Log("Running it" + change.value.ToString());
        // The dropdown index selects the pipeline asset directly, so the options must line up with
        // RenderPipelineAssets.
        GraphicsSettings.defaultRenderPipeline = RenderPipelineAssets[change.value];
        QualitySettings.renderPipeline = RenderPipelineAssets[change.value];
    }

    public void Settings_Graphics_ChangeVSync(UnityEngine.UI.Toggle change)
    {
        Save.instance.PlayerPrefs.SetInt("VSync", change.isOn ? 1 : 0);

        if(change.isOn == true)
        {
            QualitySettings.vSyncCount = 1;
        } else
        {
            QualitySettings.vSyncCount = 0;
        }
    }

    public void Settings_Graphics_ChangeShadowQuality(TMP_Dropdown change)
    {
        Save.instance.PlayerPrefs.SetInt("ShadowQuality", change.value);

        switch (change.value)
        {
            case 0:
                QualitySettings.shadows = UnityEngine.ShadowQuality.Disable;
                break;
            case 1:
                QualitySettings.shadows = UnityEngine.ShadowQuality.HardOnly;
                break;
            default:
                QualitySettings.shadows = UnityEngine.ShadowQuality.All;
                break;
        }
    }

    public void Settings_Graphics_ChangeVFXQuality(TMP_Dropdown change)
    {
        // Only stored; the value is read back into the dropdown but not applied in this class.
        Save.instance.PlayerPrefs.SetInt("VFXQuality", change.value);
    }

    public void Settings_Graphics_ChangePostProcessing(TMP_Dropdown change)
    {
        Save.instance.PlayerPrefs.SetInt("PostProcessing", change.value);

        // Applied at once only in the MainMenu scene. Elsewhere the new weight takes effect when
        // BootSettings next runs, with the same 0, 0.7 and 1 mapping.
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            if (change.value == 0)
            {
                GameObject.Find("Global Volume").GetComponent<Volume>().weight = 0;
            }
            else
            {
                GameObject.Find("Global Volume").GetComponent<Volume>().weight = change.value == 2 ? 1 : 0.7f;

            }
        }
    }
}
