using System.Collections.Generic;
using Spine.Unity;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The sanctuary (J17, J18): its entry manager on the area's root, one upgrade placer per building spot (each
    /// holding the building it upgrades), the alerts, the farm with its patches, seed panel and watering can; and
    /// the coven's altar of wishes.
    /// </summary>
    public static partial class Scenes
    {
        static partial void Sanctuary(GameRefs g)
        {
            GameManager m = g.Manager;
            Transform s = g.Sanctuary.transform;
            m.clickDetectorPanelSanctuary = ClickDetector(s);

            // Placers in save order; each holds its building, whose first child is the building's spine art.
            var placers = new Dictionary<string, GameObject>();
            foreach ((string category, string building) in new[] { ("WELL1", "Well"), ("STATUE1", "Statue"), ("TREE1", "Tree"), ("LAKE1", "Lake"),
                ("DEN1", "FairyDen"), ("ALTAR1", "Altar"), ("HOUSE1", "FamiliarHouse"), ("GEODE1", "FloatingGeodes"), ("LANTERN1", "Lantern") })
            {
                GameObject placer = Go(category, s);
                GameObject upgrade = Panel(building, placer);
                upgrade.Add<ReactToPointer>();
                Go("SkeletonGraphic", upgrade).Add<SkeletonGraphic>();
                placer.Add<SanctuaryUpgradePlacer>(p =>
                {
                    p.upgradeObject = upgrade;
                    p.upgradeImage = upgrade.GetComponent<Image>();
                });
                m.sanctuaryUpgradePlacers.Add(placer);
                placers[category] = upgrade;
            }
            placers["WELL1"].Add<Well>();
            placers["STATUE1"].Add<Statue>();
            Go("StatueGoldSpot", placers["STATUE1"]);
            Go("StatueRepSpot", placers["STATUE1"]);
            placers["TREE1"].Add<Tree>(t => t.clickDetectorPanel = m.clickDetectorPanelSanctuary);
            placers["LAKE1"].Add<Lake>();
            placers["DEN1"].Add<FairyDen>();
            placers["HOUSE1"].Add<FamiliarHouse>();
            placers["LANTERN1"].Add<Lantern>();
            // The geode sits by its floating geodes, which copy its animation.
            GameObject crystal = Panel("Crystal", s.Find("GEODE1"));
            SkeletonGraphic geode = Go("SkeletonGraphic", crystal).Add<SkeletonGraphic>();
            geode.skeletonDataAsset = Skeleton("Crystal", "Egg-Animation", "Crystal-Animation-loop", "Geode 1 to 2", "Geode 2 to 3", "Geode 3 to 4", "Geode 4 to 5", "Geode 5 to 6");
            geode.startingAnimation = "Egg-Animation";
            Sounds(crystal.Add<Crystal>());
            // Where the tutorial's first sanctuary step (9016) points: the geode, to gather from.
            Go("ArrowSpawnPoint", s);
            m.lanternSpot = placers["LANTERN1"].transform.parent.gameObject;

            // Spots whose upgrade is a SanctuaryUpgradeInfo child (basket, pitchfork, seasonal), in save order.
            foreach (string category in new[] { "BASKET1", "FARMING1", "HALLOWEEN1", "HALLOWEEN2", "HALLOWEEN3" })
                m.basketAndPitchforkUpgradeSpots.Add(Go(category, s));
            m.basketSpot = m.basketAndPitchforkUpgradeSpots[0];

            m.wishingTreePanelPrefab = Prefab("WishingTreeSelectionPanel", p =>
            {
                p.Add<CanvasGroup>();
                Go("WishingTreeSelectionPanelContent", p).Add<CloseButton>();
            });

            Farm(g);

            GameObject Alert(string name) => Panel(name, s, false);
            Sounds(g.Sanctuary.Add<SanctuaryAudioManager>(a =>
            {
                a.farmingPatchBlocker = Panel("FarmingPatchBlocker", s, false);
                a.fireflies = Go("Fireflies", s, false);
                // The map button shows on entry, in the tutorial only once its step has come (9019).
                a.mapButton = s.Find("MapButton").gameObject;
                a.mapButton.SetActive(false);
                a.displayLastTutorialButton = TutorialReplayButton(s);
                a.buildButton = g.Canvas.transform.Find("BuildButton").gameObject;
                a.magicSparkleMin = 5;
                a.magicSparkleMax = 10;
                a.percussionMin = 8;
                a.percussionMax = 15;
                a.alertCrystal = Alert("AlertCrystal");
                a.alertLake = Alert("AlertLake");
                a.alertWell = Alert("AlertWell");
                a.alertStatue = Alert("AlertStatue");
                a.alertAltar = Alert("AlertAltar");
                a.alertTree = Alert("AlertTree");
                a.alertFairyDen = Alert("AlertFairyDen");
                a.alertSpecialSlot = Alert("AlertSpecial");
                a.alertPumpking = Alert("AlertPumpking");
                a.alertSleepingBat = Alert("AlertSleepingBat");
                a.alertCoffin = Alert("AlertCoffin");
                a.wellSpot = s.Find("WELL1").gameObject;
                a.altarSpot = s.Find("ALTAR1").gameObject;
                a.statueSpot = s.Find("STATUE1").gameObject;
                a.treeSpot = s.Find("TREE1").gameObject;
                a.fairyDenSpot = s.Find("DEN1").gameObject;
                a.specialSlotSpot = s.Find("HOUSE1").gameObject;
                a.halloween1Spot = s.Find("HALLOWEEN1").gameObject;
                a.halloween2Spot = s.Find("HALLOWEEN2").gameObject;
                a.halloween3Spot = s.Find("HALLOWEEN3").gameObject;
            }), s);
            Go("SanctuaryMapButtonArrowSpawnPoint", s);

            // The coven's daily gift: its ingredients appear in "Coven" to be collected.
            Panel("AltarOfWishes", g.Coven).Add<HoverAnimation>().gameObject.Add<AltarOfWishes>();
        }

        /// <summary>A hidden full-screen catcher named ClickDetectorPanel that closes the panel it was given when clicked.</summary>
        static GameObject ClickDetector(Transform parent)
        {
            GameObject detector = Panel("ClickDetectorPanel", parent, false);
            detector.Add<ClickDetectorPanel>();
            return detector;
        }

        /// <summary>
        /// The farm: eight patches (the first two open), each with its tooltip, trigger collider and seed panel; the unlock panel
        /// (confirm, reject) and the watering can that waters a patch it is dragged over.
        /// </summary>
        static void Farm(GameRefs g)
        {
            GameManager m = g.Manager;
            m.lockedFarmingPatchPrefab = Prefab("LockedFarmingPatch", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>();
            });
            m.farmingPatchConfirmPanelPrefab = Prefab("FarmingPatchConfirmationPanel", p =>
            {
                p.Add<CanvasGroup>();
                Button confirm = Button("ConfirmButton", p);
                confirm.onClick.AddPersistentListener(confirm.gameObject.Add<FarmingPatchConfirmButton>(), nameof(FarmingPatchConfirmButton.UnlockFarmingPatch));
                confirm.onClick.AddPersistentListener(confirm.gameObject.Add<FarmingPatchRejectButton>(), nameof(FarmingPatchRejectButton.ClosePanel), false);
                Button reject = Button("RejectButton", p);
                reject.onClick.AddPersistentListener(reject.gameObject.Add<FarmingPatchRejectButton>(), nameof(FarmingPatchRejectButton.ClosePanel), true);
            });
            GameObject seedPanel = Prefab("SeedSelectionPanel", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>();
                Go("SeedSelectionContent", p).Add<SeedSelectionPanel>();
            });

            GameObject patches = Go("FarmingPatches", g.Sanctuary);
            Go("ArrowSpawnPointFarmingPatches", g.Sanctuary);
            var patchList = new List<Transform>();
            for (int i = 0; i < 8; i++)
            {
                GameObject patch = Panel("FarmingPatch" + (i + 1), patches).Tagged("FarmingPatch").At(-350 + 100 * i, -250);
                patch.Add<BoxCollider2D>().size = new Vector2(80, 80);
                patch.Add<ReactToPointer>();
                patch.Add<FarmingPatch>(f =>
                {
                    f.isAvailableInDemo = true;
                    f.isLocked = i >= 2;
                    f.farmingPatchNotPlanted = Art("farming_patch");
                    f.farmingPatchPlanted = Art("farming_patch_planted");
                    f.farmingPatchWatered = Art("farming_patch_watered");
                    f.farmingPatchHoveredColor = new Color(0.9f, 0.9f, 0.7f);
                    f.farmingPatchLockedColor = new Color(0.5f, 0.5f, 0.5f);
                    f.clickDetectorPanel = m.clickDetectorPanelSanctuary;
                    f.Set("seedSelectionPanelPrefab", seedPanel);
                });
                patchList.Add(patch.transform);
            }
            m.farmingManager = patches.Add<FarmingManager>(f => f.farmingPatches = patchList);

            GameObject can = Panel("WateringCan", g.Sanctuary).At(350, 0);
            Go("SkeletonGraphic", can).Add<SkeletonGraphic>();
            can.Add<BoxCollider2D>(c => c.isTrigger = true).size = new Vector2(40, 40);
            can.Add<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            can.Add<WateringCan>();
            Go("ArrowSpawnPointWateringCan", g.Sanctuary);
        }
    }
}
