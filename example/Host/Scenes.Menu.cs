/*
 * Builds the main menu scene and the menu canvas that both scenes share; BuildGame calls
 * MenuCanvas as well, passing the game canvas and true for the pause menu. MenuCanvas creates the
 * eight screens hidden and wires the main, warning and pause buttons to Menu methods by name
 * through persistent listeners. It then builds the settings screen and gives Menu its references
 * by field name. SettingsPanel creates each control and connects it to its handler from the
 * SettingsHandlers table. The screen indices here are what the OpenPanel arguments and Screens
 * lookups rely on.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>The main menu scene (build index 0) and the menu canvas both scenes use (the pause menu in the game).</summary>
    public static partial class Scenes
    {
        /// <summary>Menu screens in Screens order: 0 main, 1 planet, 2 credits, 3 settings, 4 pause, 5 loading, 6 settlers, 7 glossary.</summary>
        static readonly string[] ScreenNames = { "MainPanel", "PlanetPanel", "CreditsPanel", "SettingsPanel", "PausePanel", "LoadingPanel", "SettlersPanel", "GlossaryPanel" };

        /// <summary>
        /// Builds the main menu scene: the core objects, the menu without a game canvas, then the
        /// jobs' and links' objects that attach to its screens.
        /// </summary>
        public static void BuildMainMenu()
        {
            Core(true);
            Go("Initilize").Add<Initilize>();
            Go("LevelManager").Add<LevelManager>();
            // A null game canvas and false, since the main menu is not the pause menu.
            Menu menu = MenuCanvas(Go("MenuCanvas"), null, false);
            MainMenuJobs(menu);
            // Runs after MenuCanvas because it reads the Screens array that Menu was given there.
            MainMenuLinks(menu);
        }

        /// <summary>The main menu's objects of the jobs that start there (difficulty, level, links, ...).</summary>
        static partial void MainMenuJobs(Menu menu);

        static partial void MainMenuLinks(Menu menu);

        /// <summary>The menu: its screens, the main panel's buttons, the settings panel with its controls.</summary>
        static Menu MenuCanvas(GameObject canvas, GameObject gameCanvas, bool pauseMenu)
        {
            canvas.Add<Canvas>();
            canvas.Add<GraphicRaycaster>();
            // One screen per name, in ScreenNames order, all hidden.
            var screens = new GameObject[ScreenNames.Length];
            for (int i = 0; i < screens.Length; i++)
                screens[i] = Panel(ScreenNames[i], canvas, false);

            Menu menu = canvas.Add<Menu>();
            menu.isPauseMenu = pauseMenu;
            Transform main = screens[0].transform;
            GameObject play = Button("NewGameButton", main, menu, nameof(global::Menu.NewGameButtonOnClick)).gameObject;
            GameObject continueButton = Button("ContinueButton", main, menu, nameof(global::Menu.Continue)).gameObject;
            Button("QuitButton", main, menu, nameof(global::Menu.QuitGame));
            // 3 and 2 are ScreenNames indices, for Settings and Credits respectively.
            Button("SettingsButton", main).onClick.AddPersistentListener(menu, nameof(global::Menu.OpenPanel), 3);
            Button("CreditsButton", main).onClick.AddPersistentListener(menu, nameof(global::Menu.OpenPanel), 2);
            Button("SettingsBackButton", screens[3], menu, nameof(global::Menu.OnCancelKey));
            GameObject warning = Panel("NewGameWarningPanel", canvas, false);
            // Persistent listeners run in the order they were added, so ResetSave runs before
            // Continue.
            Button confirm = Button("ConfirmNewGame", warning, menu, nameof(global::Menu.ResetSave));
            confirm.onClick.AddPersistentListener(menu, nameof(global::Menu.Continue));
            // Back only hides the warning panel by calling SetActive(false) on it.
            Button("BackNewGame", warning).onClick.AddPersistentListener(warning, nameof(GameObject.SetActive), false);
            Button resume = Button("ResumeButton", screens[4], menu, nameof(global::Menu.OnCancelKey));
            // The resume button is placed at y 300.
            resume.gameObject.At(0, 300);
            Button("PauseSettingsButton", screens[4]).onClick.AddPersistentListener(menu, nameof(global::Menu.OpenPanel), 3);
            // Main Menu saves the run first, so Continue brings back the day reached.
            Button mainMenu = Button("MainMenuButton", screens[4], GameObject.Find("Save").GetComponent<Save>(), nameof(Save.SaveAll));
            mainMenu.onClick.AddPersistentListener(menu, nameof(global::Menu.MainMenu));

            Settings settings = SettingsPanel(screens[3]);
            // Tab 0 is the default, and it is also the settings screen's first selected object.
            Button defaultTab = settings.tabs[0].GetComponent<Button>();

            // Each Set writes a Menu field by its name, so these strings must match the field
            // names exactly.
            menu.Set("GameCanvas", gameCanvas)
                .Set("Screens", screens)
                .Set("DefaultSettingsTab", defaultTab)
                .Set("versionTexts", new TMP_Text[] { Text("VersionText", canvas) })
                .Set("PlayButton", play)
                .Set("ContinueButton", continueButton)
                .Set("RestartButton", Button("RestartButton", main).gameObject)
                .Set("LevelText", new TextMeshProUGUI[] { Text("LevelText", main) })
                .Set("LevelBar", new[] { Go("LevelBar", main).Add<Slider>() })
                .Set("MainPanelActiveObject", new[] { play, continueButton })
                .Set("PlanetPanelActiveObject", screens[1])
                .Set("CreditsPanelActiveObject", screens[2])
                .Set("SettingsPanelActiveObject", defaultTab.gameObject)
                .Set("PausePanelActiveObject", resume.gameObject)
                .Set("SettlersPanelActiveObject", screens[6])
                .Set("GlossaryPanelActiveObject", screens[7])
                .Set("newGameWarningPanel", warning)
                .Set("SettingsTabs", new[] { settings.tabs[0], settings.tabs[1] })
                .Set("GlossaryTabs", new[] { Go("GlossaryTab", screens[7]) });
            menu.QuitReviewGameObject = Panel("QuitReview", canvas, false);
            // Each control is found by a path relative to the canvas, so every labelled control,
            // including the settings Fullscreen toggle, must already exist here.
            foreach (var (control, text) in MenuLabels)
                Label(canvas.transform.Find(control), text);
            // The credits text is localized from the paragraph built by CreditsParagraph.
            Text("CreditsText", screens[2]).gameObject.Add<LocalizedParagraph>(p => p.paragraph = CreditsParagraph());
            return menu;
        }

        /// <summary>The labelled controls and their English texts, as the translation files spell them.</summary>
        static readonly (string control, string text)[] MenuLabels =
        {
            ("MainPanel/NewGameButton", "New Game"), ("MainPanel/ContinueButton", "Continue"), ("MainPanel/SettingsButton", "Settings"),
            ("MainPanel/QuitButton", "Quit"), ("SettingsPanel/SettingsBackButton", "Back"), ("SettingsPanel/SettingsContent0/Fullscreen", "Fullscreen"),
            ("PausePanel/ResumeButton", "Continue"), ("PausePanel/PauseSettingsButton", "Settings")
        };

        /// <summary>The credits' paragraph asset: English, then its translations in TranslateSO's slot order (zh-Hans, zh-Hant, tr, ja, ko, de, es, fr, pt-BR, ru).</summary>
        static ParagraphSO CreditsParagraph()
        {
            // A fresh asset with the English text and ten translations in one string, separated by
            // "&&".
            var paragraph = ScriptableObject.CreateInstance<ParagraphSO>();
            paragraph.description = "Thank you for playing!";
            paragraph.descriptionLocale = "感谢游玩！&&感謝遊玩！&&Oynadığınız için teşekkürler!&&遊んでくれてありがとう！&&플레이해 주셔서 감사합니다!&&"
                + "Danke fürs Spielen!&&¡Gracias por jugar!&&Merci d'avoir joué !&&Obrigado por jogar!&&Спасибо за игру!";
            return paragraph;
        }

        /// <summary>The settings screen: two tabs (child 0 the highlight), their contents, and a control per preference.</summary>
        static Settings SettingsPanel(GameObject screen)
        {
            // Builds two tabs, each with a hidden Highlight child, and two hidden content panels.
            var tabs = new GameObject[2];
            var contents = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                tabs[i] = Button("SettingsTab" + i, screen).gameObject;
                Go("Highlight", tabs[i], false);
                contents[i] = Panel("SettingsContent" + i, screen, false);
            }
            // All preference controls go in the first content panel; the second receives the
            // control buttons from ControlsContent.
            Transform box = contents[0].transform;
            Settings settings = screen.Add<Settings>(s =>
            {
                s.tabs = tabs;
                s.contents = contents;
                // Three blank assets, in the same Low, Medium, High order as the GraphicsQuality
                // dropdown's options.
                s.RenderPipelineAssets = new[] { Asset("Low"), Asset("Medium"), Asset("High") };
                // Each Set writes a Settings field by name; the SettingsHandlers loop later reads
                // the same names back.
                s.Set("Language", Dropdown("Language", box, LanguageNames))
                    .Set("TutorialToggle", Go("TutorialToggle", box).Add<Toggle>())
                    .Set("LessAnimationsToggle", Go("LessAnimationsToggle", box).Add<Toggle>())
                    .Set("InputDevice", Dropdown("InputDevice", box, "Mouse & Keyboard", "Xbox", "PlayStation", "Steam Deck"))
                    .Set("CameraSensitivity", Go("CameraSensitivity", box).Add<Slider>())
                    .Set("CameraMode", Dropdown("CameraMode", box, "Fixed", "Freeform"))
                    .Set("MasterVolume", Go("MasterVolume", box).Add<Slider>())
                    .Set("TrackVolume", Go("TrackVolume", box).Add<Slider>())
                    .Set("SoundEffects", Go("SoundEffects", box).Add<Slider>())
                    .Set("SpeechVolume", Go("SpeechVolume", box).Add<Slider>())
                    .Set("AutismFilter", Go("AutismFilter", box).Add<Toggle>())
                    .Set("Fullscreen", Go("Fullscreen", box).Add<Toggle>())
                    .Set("GraphicsQuality", Dropdown("GraphicsQuality", box, "Low", "Medium", "High"))
                    .Set("VSync", Go("VSync", box).Add<Toggle>())
                    .Set("ShadowQuality", Dropdown("ShadowQuality", box, "Off", "Hard Only", "All"))
                    .Set("VFXQuality", Dropdown("VFXQuality", box, "Low", "Medium", "High"))
                    .Set("PostProcessing", Dropdown("PostProcessing", box, "Off", "Low", "High"))
                    .Set("ControlButtons", ControlsContent(contents[1].transform, box));
            });
            // Tab i calls OpenPanel with i, so tab 0 opens content 0.
            for (int i = 0; i < 2; i++)
                tabs[i].GetComponent<Button>().onClick.AddPersistentListener(settings, "OpenPanel", i);
            // Each control calls its handler with itself, as wired in the inspector.
            foreach (var (control, handler) in SettingsHandlers)
            {
                // The table's control names are read back as fields; the switch adds a listener
                // only for a Toggle, Slider or TMP_Dropdown, and any other type gets none.
                Component c = settings.Get<Component>(control);
                switch (c)
                {
                    // The control itself is the listener's fixed argument, so the handler receives
                    // the control, not the new value.
                    case Toggle t: t.onValueChanged.AddPersistentListener(settings, handler, t); break;
                    case Slider sl: sl.onValueChanged.AddPersistentListener(settings, handler, sl); break;
                    case TMP_Dropdown d: d.onValueChanged.AddPersistentListener(settings, handler, d); break;
                }
            }
            return settings;
        }

        /// <summary>
        /// Pairs each control field set in SettingsPanel with the Settings method its change calls,
        /// looked up by name.
        /// </summary>
        static readonly (string control, string handler)[] SettingsHandlers =
        {
            ("Language", "Settings_GamePlay_ChangeLanguage"), ("TutorialToggle", "Settings_GamePlay_ChangeTutorialToggle"),
            ("LessAnimationsToggle", "Settings_GamePlay_ChangeLessAnimationsToggle"), ("InputDevice", "Settings_GamePlay_ChangeInputMode"),
            ("CameraSensitivity", "Settings_GamePlay_ChangeCameraSensitivity"), ("CameraMode", "Settings_GamePlay_ChangeCameraMode"),
            ("MasterVolume", "Settings_Audio_ChangeMasterVolume"), ("TrackVolume", "Settings_Audio_ChangeTrackVolume"),
            ("SoundEffects", "Settings_Audio_ChangeSoundEffects"), ("SpeechVolume", "Settings_Audio_ChangeSpeechVolume"),
            ("AutismFilter", "Settings_Audio_ChangeAutismToggle"), ("Fullscreen", "Settings_Graphics_ChangeFullscreen"),
            ("GraphicsQuality", "Settings_Graphics_ChangeGraphicsQuality"), ("VSync", "Settings_Graphics_ChangeVSync"),
            ("ShadowQuality", "Settings_Graphics_ChangeShadowQuality"), ("VFXQuality", "Settings_Graphics_ChangeVFXQuality"),
            ("PostProcessing", "Settings_Graphics_ChangePostProcessing")
        };

        /// <summary>The languages by the index LocalizationManager reads (0 English … 11 Polish), each in its own language.</summary>
        static readonly string[] LanguageNames =
            { "English", "Deutsch", "Español", "Français", "简体中文", "繁體中文", "日本語", "한국어", "Türkçe", "Português (Brasil)", "Русский", "Polski" };

        /// <summary>
        /// A blank pipeline asset carrying only its name.
        /// </summary>
        static UnityEngine.Rendering.RenderPipelineAsset Asset(string name)
        {
            var asset = ScriptableObject.CreateInstance<UnityEngine.Rendering.RenderPipelineAsset>();
            asset.name = name;
            return asset;
        }

        /// <summary>A dropdown with its options in English (in the order of the values the handler reads), translated by its LocalizedDropdown.</summary>
        static TMP_Dropdown Dropdown(string name, Transform parent, params string[] options)
        {
            // Options are added in the given order, so index 0 is the first string; CameraMode,
            // for example, gives "Fixed" 0 and "Freeform" 1.
            var dropdown = Go(name, parent).Add<TMP_Dropdown>();
            dropdown.AddOptions(new List<string>(options));
            // Added after the options, so the component finds them already in place.
            dropdown.gameObject.Add<LocalizedDropdown>();
            return dropdown;
        }
    }
}
