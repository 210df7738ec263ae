using System.Collections.Generic;
using Spine.Unity;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The day cycle (the shop clock's end-of-day panel, the map and area buttons, the crafts report, the header
    /// figures, game speed) and the tutorial popups with what they point at.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>An area's speech button of the familiar (hidden), which shows the last tutorial again.</summary>
        static GameObject TutorialReplayButton(Transform area)
        {
            // The button is created hidden, with no target of its own. Its only click listener is
            // the speech script added below.
            Button replay = Button("DisplayLastTutorialButton", area, null, null, false);
            replay.gameObject.Add<CanvasGroup>();
            replay.onClick.AddPersistentListener(replay.gameObject.Add<FamiliarTutorialSpeechButton>(), nameof(FamiliarTutorialSpeechButton.DisplayLastTutorial));
            return replay.gameObject;
        }

        static partial void DayCycle(GameRefs g)
        {
            GameManager m = g.Manager;
            // Shop has already added the ShopTimer and its map and transition buttons by this
            // point. Without them these calls would fail.
            ShopTimer timer = g.Shop.GetComponent<ShopTimer>();
            timer.mapButton.Add<CanvasGroup>();
            timer.mapButton.Add<MapButton>();
            timer.sceneTransitionButton.Add<SceneTransitionButton>();
            m.shopSceneMapButton = timer.mapButton;

            // Every other area has its own map and next-area buttons and a header that refreshes when shown.
            foreach (GameObject area in new[] { g.Sanctuary, g.Bazaar, g.Station, g.Coven })
            {
                Button("MapButton", area).gameObject.Add<MapButton>();
                Button("SceneTransitionButton", area).gameObject.Add<SceneTransitionButton>();
                Go("DayInfo", area).Add<DayInfo>();
            }
            // The bazaar's merchant, whose "sad" animation plays when the player leaves without buying.
            Go("Merchant", g.Bazaar).Add<Image>();
            Go("SkeletonGraphic (Merchant)", g.Bazaar.transform.Find("Merchant")).Add<SkeletonGraphic>(s => s.startingAnimation = "idle");
            // This always creates the object. The altar builder only makes one when it is missing.
            Go("ActiveRitualParent", g.Canvas);
            GameObject speed = Go("GameSpeed", g.Canvas);
            GameSpeedManager speedManager = speed.Add<GameSpeedManager>();
            // Each mode needs a GameSpeedManager method "GameSpeed"+mode and a field
            // "GameSpeed"+mode+"Active", for example GameSpeedFast and GameSpeedFastActive. Only
            // Play's indicator starts shown.
            foreach (string mode in new[] { "Pause", "Play", "Fast", "Faster" })
            {
                Button button = Button("GameSpeed" + mode, speed, speedManager, "GameSpeed" + mode);
                speedManager.Set("GameSpeed" + mode + "Active", Go("Active", button.gameObject, mode == "Play"));
            }

            m.mapPanelPrefab = Prefab("MapPanel", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>();
                foreach (string area in new[] { "Shop", "Sanctuary", "Bazaar", "CraftingStation", "Coven" })
                {
                    GameObject button = Button(area + "Button", p).gameObject;
                    button.Add<ReactToPointer>();
                    SwitchScenes s = button.Add<SwitchScenes>();
                    // Only the coven's map button gets an alert, and it starts hidden.
                    if (area == "Coven")
                        s.covenAlert = Panel("CovenAlert", button, false);
                    Go(area + "MapPanelArrowSpawnPoint", p);
                }
            });
            m.covenInvitationPrefab = Prefab("CovenInvitation", p => p.Add<CanvasGroup>().alpha = 0f);
            m.newDayWarningMessagePrefab = Prefab("NewDayWarningMessage", p =>
            {
                p.Add<CanvasGroup>().alpha = 0f;
                ConfirmButton(p);
            });

            m.dayEndPanel = Prefab("DayEndPanel", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>().alpha = 0f;
                GameObject panel = Panel("EndDayPanel", p);
                EndDayPanel e = panel.Add<EndDayPanel>(d =>
                {
                    d.goldAmountChangeText = Text("GoldAmountChange", panel);
                    d.reputationAmountChangeText = Text("ReputationAmountChange", panel);
                    // ScrollView writes each content transform straight into the panel's own
                    // field.
                    d.ordersTakenScrollView = ScrollView("OrdersTaken", panel, out d.ordersTakenContent);
                    // The discovered-potions label and list both start hidden.
                    d.discoveredPotionsText = Text("DiscoveredPotionsText", panel, "", false).gameObject;
                    d.discoveredPotionsScrollView = ScrollView("DiscoveredPotions", panel, out d.discoveredPotionsContent);
                    d.discoveredPotionsScrollView.SetActive(false);
                });
                Button("CloseButton", panel, e, nameof(EndDayPanel.CloseEndDayPanel));
            });
            m.potionJunkieReminderPrefab = Prefab("PotionJunkieReminder", p => p.Add<CanvasGroup>());

            m.craftsReportPanel = Prefab("CraftsReportPanel", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>().alpha = 0f;
                GameObject panel = Panel("CraftsReport", p);
                CraftsReportPanel r = panel.Add<CraftsReportPanel>();
                (r.ordersCraftedText, r.ordersCraftedScrollView) = ReportRow("OrdersCrafted", panel, out r.ordersCraftedContent);
                (r.ordersLeftText, r.ordersLeftScrollView) = ReportRow("OrdersLeft", panel, out r.ordersLeftContent);
                (r.ordersExpiredText, r.ordersExpiredScrollView) = ReportRow("OrdersExpired", panel, out r.ordersExpiredContent);
                // The crafts report's close button calls the method named CloseEndDayPanel on
                // CraftsReportPanel.
                Button("CloseButton", panel, r, nameof(CraftsReportPanel.CloseEndDayPanel));
                ConfirmButton(panel);
            });
        }

        /// <summary>The button that confirms the map's move to the next day.</summary>
        static void ConfirmButton(GameObject parent)
        {
            Button b = Button("ConfirmButton", parent);
            b.onClick.AddPersistentListener(b.gameObject.Add<MapConfirmButton>(), nameof(MapConfirmButton.Confirm));
        }

        /// <summary>A horizontal list: the scroll view (ScrollRect) with its content.</summary>
        static GameObject ScrollView(string name, GameObject parent, out Transform content)
        {
            GameObject view = Go(name + "ScrollView", parent);
            ScrollRect rect = view.Add<ScrollRect>();
            rect.viewport = (RectTransform)Go("Viewport", view).transform;
            rect.content = (RectTransform)Go(name + "Content", rect.viewport).transform;
            content = rect.content;
            return view;
        }

        /// <summary>One row of the crafts report: its label and list, hidden until there is something to list.</summary>
        static (GameObject, GameObject) ReportRow(string name, GameObject parent, out Transform content)
        {
            // Both the label and its list start hidden.
            GameObject label = Text(name + "Text", parent, "", false).gameObject;
            GameObject view = ScrollView(name, parent, out content);
            view.SetActive(false);
            return (label, view);
        }

        static partial void Tutorial(GameRefs g)
        {
            GameManager m = g.Manager;
            m.arrowPrefab = Prefab("Arrow", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>();
                p.Add<FadeAndDestroyObject>();
            });
            // Where the first tutorial steps point: the pet food jar and the rag.
            Go("ArrowSpawnPointPetfood", g.Shop);
            Go("ArrowSpawnPointRag", g.Shop);

            // The TutorialManager is the one BuildGame adds, disabled, to GameCanvas before this
            // runs.
            g.Canvas.GetComponent<TutorialManager>().Set("tutorialPrefab", Prefab("TutorialMessage", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>().alpha = 0f;
                TutorialInfo info = p.Add<TutorialInfo>(t =>
                {
                    t.tutorialText = Text("TutorialText", p);
                    t.timerImage = Go("SkipTimer", p).Add<Image>();
                    t.familiar = Go("TutorialFamiliar", p);
                    Go("SkeletonGraphic (Familiar)", t.familiar).Add<SkeletonGraphic>();
                    t.nameText = Text("FamiliarName", p);
                });
                p.Add<Button>().onClick.AddPersistentListener(info, nameof(TutorialInfo.FadeAndDestroyObject));
            }));

            // The station's info button previews the video of the chosen order's craft.
            GameObject video = Prefab("VideoPlayerPanel", p =>
            {
                p.Add<CanvasGroup>().alpha = 0f;
                VideoPlayer player = p.Add<VideoPlayer>();
                p.Add<TutorialVideoPlayer>(v =>
                {
                    v.videoPlayer = player;
                    // Three placeholder clips, named wand, curse and poison.
                    v.videoClips = new List<VideoClip> { new VideoClip { name = "wand" }, new VideoClip { name = "curse" }, new VideoClip { name = "poison" } };
                });
            });
            // The info button holds the video panel prefab, not an instance of it.
            Panel("InfoButton", g.Station).Add<InfoButton>(i => i.videoPlayer = video);
        }
    }
}
