using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The menu jobs' objects: boot and settings (sound objects, window size, the reset-all dialog, the controls tab),
    /// the main menu's hold-to-give-up, the new game's sign and familiar customization, the game over panel,
    /// and the pad's cursor, click and detection in the game scene.
    /// </summary>
    public static partial class Scenes
    {
        static partial void MainMenuJobs(Menu menu)
        {
            Transform canvas = menu.transform;
            GameObject sfx = Go("SFX");
            sfx.Add<SFX>(s => s.sources = new[] { Sound("Click", sfx.transform) });
            GameObject speech = Go("Speech");
            speech.Add<AudioSource>();
            speech.Add<Speech>(s => s.source = speech.GetComponent<AudioSource>());
            GameObject window = Go("ScreenResolution");
            window.Add<ScreenResolutionChangeListener>();
            window.Add<ResolutionChangeHandler>();

            // Holding Give Up abandons the saved run; the menu's time runs (the pause menu's does not).
            GameObject giveUp = Panel("GiveUpButton", canvas.Find("MainPanel"));
            giveUp.Add<GiveUp>(u =>
            {
                u.seconds = 2f;
                u.GiveUpSlider = Go("GiveUpSlider", giveUp, false).Add<Slider>();
                u.HoldIndicator = Go("HoldIndicator", giveUp, false);
                u.onPressedOverSeconds.AddPersistentListener(menu, nameof(global::Menu.GiveUp));
            });
            Label(giveUp.transform, "Hold to \"Give Up\"");

            // The game's logo; the Chinese, Japanese and Korean menus show their regional logo instead.
            GameObject logo = Go("Logo", canvas.Find("MainPanel"));
            logo.Add<Image>(i => i.sprite = Art("logo"));
            logo.Add<LogoLocalizer>(l =>
            {
                l.logo_zh_simplified = Art("logo_zh_simplified");
                l.logo_zh_trad = Art("logo_zh_trad");
                l.logo_jp = Art("logo_jp");
                l.logo_kr = Art("logo_kr");
            });

            // The reset-all dialog the settings open; its reset button sits where DialogueBoxControls reaches it (child 2/2/0/0).
            GameObject dialog = Panel("WannaReset", canvas, false);
            FadeAndDestroy fade = dialog.Add<FadeAndDestroy>();
            dialog.Add<DialogueBoxControls>();
            Text("Title", dialog, "Reset all progress?");
            Text("Text", dialog);
            GameObject buttons = Go("Buttons", dialog);
            Button("No", buttons, fade, nameof(FadeAndDestroy.FadeAndDestroyObject));
            Go("Divider", buttons);
            GameObject reset = Button("ResetButton", Go("Layout", Go("Yes", buttons))).gameObject;
            reset.GetComponent<Button>().onClick.AddPersistentListener(reset.Add<ResetSave>(), nameof(ResetSave.Reset));
            Button("ResetProgressButton", canvas.Find("SettingsPanel/SettingsContent0")).onClick.AddPersistentListener(dialog, nameof(GameObject.SetActive), true);
        }

        /// <summary>The settings' controls tab with the keyboard/pad scheme tabs; the input mode icon beside the input dropdown.</summary>
        static ControlButton[] ControlsContent(Transform content, Transform iconParent)
        {
            var tabs = new GameObject[2];
            var schemes = new GameObject[2];
            GameObject scheme = Go("ControlScheme", content);
            ControlSchemeTab tab = scheme.Add<ControlSchemeTab>(t => t.tabs = tabs);
            for (int i = 0; i < 2; i++)
            {
                Button b = Button(i == 0 ? "KeyboardTab" : "GamepadTab", scheme);
                b.onClick.AddPersistentListener(tab, nameof(ControlSchemeTab.OpenPanel), i);
                Go("Border", b.gameObject, false);
                tabs[i] = b.gameObject;
                schemes[i] = Panel(i == 0 ? "KeyboardScheme" : "GamepadScheme", scheme, false);
            }
            tab.contents = schemes;
            GameObject icon = Panel("ControlIcon", iconParent);
            return new[]
            {
                icon.Add<ControlButton>(c =>
                {
                    c.ControlImage = icon.GetComponent<Image>();
                    c.KeyboardControlIcon = Art("keyboard");
                    c.XboxControlIcon = Art("xbox");
                    c.PlaystationControlIcon = Art("playstation");
                    c.SteamDeckControlIcon = Art("steamdeck");
                })
            };
        }

        /// <summary>
        /// The new game's customization panel: sign frame and icon buttons (sibling index = sprite id), familiar skin
        /// buttons and Continue; the GameManager's sprite lists they index.
        /// </summary>
        static GameObject CustomizationPanel(GameRefs g)
        {
            GameManager m = g.Manager;
            for (int i = 0; i < 5; i++)
            {
                m.shopSignFrameSprites.Add(Art("sign_frame" + i));
                m.shopSignIconSprites.Add(Art("sign_icon" + i));
                m.familiarSprites.Add(Art(FamiliarSkins[i]));
            }
            GameObject panel = Panel("CustomizationPanel", g.Shop, false);
            ShopSignCustomizationPanel sign = panel.Add<ShopSignCustomizationPanel>(s =>
            {
                s.shopSignFrame = Panel("SignFramePreview", panel).GetComponent<Image>();
                s.shopSignIcon = Panel("SignIconPreview", panel).GetComponent<Image>();
            });
            foreach (string group in new[] { "ShopSignFrameButtons", "ShopSignIconButtons" })
            {
                GameObject parent = Go(group, panel);
                for (int i = 0; i < 5; i++)
                {
                    Button b = Button((group == "ShopSignFrameButtons" ? "Frame" : "Icon") + i, parent);
                    b.onClick.AddPersistentListener(b.gameObject.Add<ShopSignCustomizationButton>(), nameof(ShopSignCustomizationButton.ChangeSign));
                }
            }
            GameObject familiar = Go("FamiliarCustomization", panel);
            familiar.Add<FamiliarCustomizationPanel>(f =>
            {
                f.familiarImage = Panel("FamiliarPreview", familiar).GetComponent<Image>();
                f.nameText = Text("FamiliarName", familiar);
                f.familiar = m.familiar.gameObject;
            });
            GameObject skins = Go("FamiliarButtons", familiar);
            for (int i = 0; i < 5; i++)
            {
                Button b = Button("Familiar" + i, skins);
                b.onClick.AddPersistentListener(b.gameObject.Add<FamiliarCustomizationButton>(), nameof(FamiliarCustomizationButton.ChangeSprite));
            }
            Button("CustomizationContinueButton", panel, sign, nameof(ShopSignCustomizationPanel.Continue));
            return panel;
        }

        static partial void PauseMenu(GameRefs g)
        {
            var camera = GameObject.Find("RTSCameraTarget").GetComponent<RTSCameraTargetController>();
            g.MenuCanvas.GetComponentInChildren<Settings>(true).Set("Controller", camera);

            // The pad: clicks go to the game canvas, the virtual cursor (an image that takes no clicks) and the pad click
            // live on GameCanvas' Controller.
            var control = GameObject.Find("ControlSystem").GetComponent<ControlSystem>();
            control.Raycaster = g.Canvas.GetComponent<GraphicRaycaster>();
            GameObject controller = g.Canvas.transform.Find("Controller").gameObject;
            controller.Add<GamepadController>(p => p.Control = control);
            GameObject cursor = Go("VirtualCursor", controller);
            cursor.Add<Image>().raycastTarget = false;
            controller.Add<VirtualMouseInput>(v => v.cursorTransform = (RectTransform)cursor.transform);
            controller.Add<VirtualMouseUI>();
            Go("GameControllers").Add<GameControllers>();

            GameObject over = Panel("GameOverPanel", g.Canvas, false);
            over.GetComponent<CanvasGroup>().alpha = 0f;
            GameOverPanel gameOver = over.Add<GameOverPanel>(p => p.menuCanvas = g.MenuCanvas);
            Button("RetryButton", over, gameOver, nameof(GameOverPanel.Retry));
            g.Manager.gameOverPanel = over;

            // The shop sign reopens the customization panel.
            ShopTimer timer = g.Shop.GetComponent<ShopTimer>();
            var access = timer.shopSign.Add<AccessCustomizationPanel>(a => a.customizationPanel = timer.customizationPanel);
            timer.shopSignButton.onClick.AddPersistentListener(access, nameof(AccessCustomizationPanel.OpenCustomizationPanel));
        }
    }
}
