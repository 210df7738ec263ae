using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The coven (witch spawn points, the witch and chat prefabs, the photobook and its tracker) and the altar, which
    /// stands in the sanctuary as the upgrade object of the ALTAR1 spot, with its offering panel and the ritual choice.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Runs after DayCycle, Sanctuary and Upgrades in BuildGame. The altar it builds needs the
        /// sanctuary's ALTAR1/Altar object to exist already.
        /// </summary>
        static partial void Coven(GameRefs g)
        {
            GameManager m = g.Manager;
            Transform coven = g.Coven.transform;
            Music music = GameObject.Find("Music").GetComponent<Music>();
            music.game = music.game.Concat(new[] { new AudioClip { name = "Coven 1" }, new AudioClip { name = "Coven 2" } }).ToArray();

            // Each witch's art and voices carry her name (lower case), which the scripts look for.
            List<SkeletonDataAsset> skeletons = Tables.Witches.witches.ConvertAll(w => Skeleton(w.Name.ToLower(), "animation", "smile"));
            // The voices get a root object of their own, outside the coven, so they exist before
            // any area is shown.
            Transform voices = Go("WitchVoices").transform;
            // Each of the five voice lists gains one entry per witch, in table order. The same
            // index in every list therefore belongs to the same witch.
            foreach (Witch w in Tables.Witches.witches)
            {
                string name = w.Name.ToLower();
                m.witchHelloSounds.Add(Sound(name + "_hello", voices));
                m.witchGiftSounds.Add(Sound(name + "_gift", voices));
                m.witchLoveSounds.Add(Sound(name + "_love", voices));
                m.witchPositiveSounds.Add(Sound(name + "_positive", voices));
                m.witchNegativeSounds.Add(Sound(name + "_negative", voices));
            }

            m.witchChatMessageInfoPrefab = ChatMessagePrefab(skeletons);
            m.witchFamiliarityListItemPrefab = Prefab("WitchFamiliarityListItem", p =>
            {
                GameObject portrait = Panel("WitchImage", p);
                portrait.Add<ReactToPointer>();
                p.Add<WitchFamiliarityListItemInfo>(i =>
                {
                    i.witchImage = portrait.GetComponent<Image>();
                    i.completionProgress = Go("CompletionProgress", p).Add<Image>();
                    // Exactly three unlockable slots per list item, named Unlockable1 to
                    // Unlockable3 and added to i.unlockables in that order.
                    for (int k = 1; k <= 3; k++)
                    {
                        GameObject unlockable = Panel("Unlockable" + k, p);
                        unlockable.Add<ReactToPointer>();
                        unlockable.Add<UnlockableInfo>(u =>
                        {
                            u.unlockableImage = unlockable.GetComponent<Image>();
                            u.unlockableImageDisabled = Art("unlockable_locked");
                        });
                        i.unlockables.Add(unlockable);
                    }
                });
            });
            // Both ending panels start fully transparent.
            m.supremeWitchEndingPanel = Prefab("SupremeWitchEndingPanel", p => p.Add<CanvasGroup>().alpha = 0f);
            m.allWitchesMaxRelationEndingPanel = Prefab("AllWitchesMaxRelationEndingPanel", p => p.Add<CanvasGroup>().alpha = 0f);
            m.welcomeToCovenMessagePrefab = Prefab("WelcomeToCovenMessage", p =>
            {
                p.Add<CanvasGroup>();
                RepLowMessage message = p.Add<RepLowMessage>(r => r.timerImage = Go("Timer", p).Add<Image>());
                Button("Skipper", p, message, nameof(RepLowMessage.FadeAndDestroyObject));
            });
            // An existing alert is kept, so a builder that already set one is not overridden. The
            // quest board alert hangs under the shop, not the coven.
            if (m.alertAltarofWishes == null)
                m.alertAltarofWishes = Panel("AlertAltarOfWishes", coven, false);
            if (m.alertQuestBoard == null)
                m.alertQuestBoard = Panel("AlertQuestBoard", g.Shop, false);

            // The spawn point order in the list is WitchSpawnPoint1, then WitchSpawnPoint2.
            var spawnPoints = new List<GameObject> { Go("WitchSpawnPoint1", coven), Go("WitchSpawnPoint2", coven) };
            g.Coven.Add<CovenManager>(c =>
            {
                c.witchSpawnPoints = spawnPoints;
                c.witchPrefab = WitchPrefab(skeletons);
                c.alertLeftWitch = Panel("AlertLeftWitch", coven, false);
                c.alertRightWitch = Panel("AlertRightWitch", coven, false);
            });
            CovenAudioManager audio = g.Coven.Add<CovenAudioManager>();
            Sounds(audio);
            foreach (AudioSource ambience in audio.covenAmbienceSounds)
                ambience.gameObject.Tagged("CovenSound");

            // The click detector starts hidden.
            GameObject clickDetector = Panel("ClickDetectorPanel", coven, false);
            clickDetector.Add<ClickDetectorPanel>();
            GameObject photobook = Panel("WitchPhotobook", coven);
            WitchPhotobook book = photobook.Add<WitchPhotobook>(w => w.clickDetectorPanel = clickDetector);
            // Set writes a field by its name as a string, so the string must match the
            // WitchPhotobook field exactly.
            book.Set("witchFamiliarityTrackerPanelPrefab", Prefab("WitchFamiliarityTrackerPanel", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>();
                p.Add<WitchFamiliarityTrackerPanel>(t => t.content = Go("Content", p).transform);
            }));
            Sounds(book);

            // The altar is built last, once the coven's objects are in place.
            Altar(g);
        }

        /// <summary>A witch at a spawn point: portrait (Image), animation, and her buttons under "Interactions".</summary>
        static GameObject WitchPrefab(List<SkeletonDataAsset> skeletons) => Prefab("Witch", p =>
        {
            p.Add<Image>();
            p.Add<CanvasGroup>();
            p.Add<ReactToPointer>();
            SkeletonGraphic skeleton = Go("SkeletonGraphic (Witch)", p).Add<SkeletonGraphic>();
            GameObject interactions = Go("Interactions", p);
            // Each button carries its own script, and its click calls the named method on that
            // script.
            Interaction<ChatButton>(interactions, "TalkButton", nameof(ChatButton.Chat));
            Interaction<GiftButton>(interactions, "GiftButton", nameof(GiftButton.GiveGift));
            Interaction<WandOrderButton>(interactions, "WandOrderButton", nameof(WandOrderButton.OrderWand)).gameObject.Add<ReactToPointer>();
            // The take-gift button starts hidden.
            Interaction<TakeGiftButton>(interactions, "TakeGiftButton", nameof(TakeGiftButton.TakeGift)).gameObject.SetActive(false);
            p.Add<WitchInfo>(w =>
            {
                w.witchImage = p.GetComponent<Image>();
                w.witchSkeletonGraphic = skeleton;
                w.witchSkeletonDataAssets = skeletons;
                w.flippedWandIcon = Art("wand_flipped");
                w.flippedTakeGiftIcon = Art("take_gift_flipped");
            });
        });

        /// <summary>
        /// Adds T to the new button itself and binds the click to T's method as a persistent
        /// listener. The method name must exist on T.
        /// </summary>
        static Button Interaction<T>(GameObject parent, string name, string method) where T : MonoBehaviour
        {
            Button button = Button(name, parent);
            button.onClick.AddPersistentListener(button.gameObject.Add<T>(), method);
            return button;
        }

        /// <summary>The chat popup: name, message, the witch's animation, skip timer, and the chat and order answers.</summary>
        static GameObject ChatMessagePrefab(List<SkeletonDataAsset> skeletons) => Prefab("WitchChatMessage", p =>
        {
            p.Add<Image>();
            p.Add<CanvasGroup>();
            WitchChatMessageInfo info = p.Add<WitchChatMessageInfo>(w =>
            {
                w.witchNameText = Text("WitchName", p);
                w.witchMessageText = Text("WitchMessage", p);
                w.witchSkeletonDataAssets = skeletons;
                w.witchSkeletonGraphic = Go("SkeletonGraphic (Witch)", p).Add<SkeletonGraphic>();
                w.timerImage = Go("Timer", p).Add<Image>();
                w.orderSpawnPoint = Go("OrderSpawnPoint", p).transform;
                w.chatResponses = Go("ChatResponses", p, false);
                w.orderResponses = Go("OrderResponses", p, false);
            });
            // Every answer button points back to the chat message root p, and the caller gets the
            // button's label text.
            TMP_Text Answer(GameObject responses, string name)
            {
                Button b = Button(name, responses);
                b.onClick.AddPersistentListener(b.gameObject.Add<ChatResponseButton>(r => r.witchChatMessageInfo = p), nameof(ChatResponseButton.ChatResponseButtonOnClick));
                return Text("Text", b.gameObject);
            }
            info.goodResponseText = Answer(info.chatResponses, "GoodResponse");
            info.neutralResponseText = Answer(info.chatResponses, "NeutralResponse");
            info.badResponseText = Answer(info.chatResponses, "BadResponse");
            // The accept and reject labels are not stored on the info; only the three chat answers
            // are.
            Answer(info.orderResponses, "AcceptResponse");
            Answer(info.orderResponses, "RejectResponse");
            // The skipper's click fades and destroys the whole chat message.
            info.skipperImage = Button("Skipper", p, info, nameof(WitchChatMessageInfo.FadeAndDestroyObject)).gameObject;
        });

        /// <summary>
        /// The altar (Altar.OnDisable reads its parent's SanctuaryUpgradePlacer, the offering panel opens under "Sanctuary"),
        /// the spots its rewards appear at, the ritual choice it opens with the button that calls it, and the HUD's
        /// active ritual card.
        /// </summary>
        static void Altar(GameRefs g)
        {
            GameManager m = g.Manager;
            Transform sanctuary = g.Sanctuary.transform;
            // DayCycle runs earlier and already makes an ActiveRitualParent. This check stops a
            // second one from being created when both have run.
            if (GameObject.Find("ActiveRitualParent") == null)
                Go("ActiveRitualParent", g.Canvas);
            m.ritualPrefab = Prefab("Ritual", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>();
                p.Add<ReactToPointer>();
                // Child 0: the affiliation crystals, shown in the ritual list only.
                GameObject crystals = Go("Crystals", p, false);
                // Seven crystals, Crystal1 to Crystal7, all under the hidden "Crystals" child.
                for (int i = 1; i <= 7; i++)
                    Panel("Crystal" + i, crystals);
                p.Add<RitualInfo>(r => r.ritualImage = Go("RitualImage", p).Add<Image>());
            });
            // Offered cards are laid out and scrolled in the panel's list.
            if (m.ingredientPrefab.GetComponent<LayoutElement>() == null)
                m.ingredientPrefab.Add<LayoutElement>();
            // The forwarder is added disabled. Both components are added only if missing, so this
            // code runs again without duplicating them.
            if (m.ingredientPrefab.GetComponent<ScrollItemDragForwarder>() == null)
                m.ingredientPrefab.Add<ScrollItemDragForwarder>().enabled = false;

            // This throws if the sanctuary has no ALTAR1/Altar. The Sanctuary and Upgrades
            // builders run before this in BuildGame.
            GameObject altar = sanctuary.Find("ALTAR1/Altar").gameObject;
            foreach (string name in new[] { "RitualsAreLockedMessageSpawnPoint", "AltarRewardSpot", "AltarRepChangeSpot", "AltarGoldChangeSpot" })
                Go(name, sanctuary);
            // An existing sanctuary click detector is reused. A hidden one is made only when none
            // is found.
            GameObject clickDetector = sanctuary.Find("ClickDetectorPanel")?.gameObject;
            if (clickDetector == null)
            {
                clickDetector = Panel("ClickDetectorPanel", sanctuary, false);
                clickDetector.Add<ClickDetectorPanel>();
            }
            Altar altarScript = altar.Add<Altar>(a =>
            {
                a.altarUpgradeSelectionPanelPrefab = OfferingPanelPrefab();
                a.clickDetectorPanel = clickDetector;
                a.Set("ritualSelectionPanelPrefab", RitualSelectionPrefab());
            });
            // Inside Scenes, "Altar" names this method. global:: selects the component type for
            // nameof.
            Button("RitualsButton", sanctuary, altarScript, nameof(global::Altar.OpenRitualSelectionPanel));
        }

        /// <summary>The ritual choice: root (faded, destroyed on close), child "RitualSelectionPanel" (found by name) listing the rituals.</summary>
        static GameObject RitualSelectionPrefab() => Prefab("RitualSelection", p =>
        {
            p.Add<CanvasGroup>();
            RitualSelectionPanel rituals = Go("RitualSelectionPanel", p).Add<RitualSelectionPanel>();
            Button("CloseButton", p, rituals, nameof(RitualSelectionPanel.CloseRitualSelectionPanel));
        });

        /// <summary>The offering panel: root (faded, destroyed on close), child 0 the panel with its type tabs and the scrolled card list.</summary>
        static GameObject OfferingPanelPrefab() => Prefab("AltarIngredientSelectionPanel", p =>
        {
            p.Add<CanvasGroup>();
            GameObject panel = Panel("AltarIngredientSelectionPanel", p);
            ScrollRect scroll = Go("Scroll", panel).Add<ScrollRect>();
            // The viewport is a child of the scroll object, and the content is a child of the
            // viewport.
            scroll.viewport = (RectTransform)Go("Viewport", scroll.gameObject).transform;
            scroll.content = (RectTransform)Go("AltarIngredientsContent", scroll.viewport).transform;
            AltarIngredientSelectionPanel offering = panel.Add<AltarIngredientSelectionPanel>(a =>
            {
                a.ingredientsContent = scroll.content;
                a.scrollView = scroll;
            });
            Button Tab(string name, string type)
            {
                Button tab = Button(name, panel);
                // SetCurrentTab is added before FilterByType, so a click sets the tab type first
                // and filters after that.
                tab.onClick.AddPersistentListener(offering, nameof(AltarIngredientSelectionPanel.SetCurrentTab), type);
                tab.onClick.AddPersistentListener(offering, nameof(AltarIngredientSelectionPanel.FilterByType));
                return tab;
            }
            offering.plantButton = Tab("PlantButton", "Plant");
            offering.mineralButton = Tab("MineralButton", "Mineral");
            offering.oddityButton = Tab("OddityButton", "Oddity");
            Button("CloseButton", panel, offering, nameof(AltarIngredientSelectionPanel.ClosePanel));
        });
    }
}
