/*
 * Builds the game scene in code, with every object the gameplay scripts expect and their inspector
 * fields filled. BuildGame creates the core objects, the GameManager with its data tables, and the
 * game and menu canvases. It then passes one GameRefs through a fixed sequence of builders. Hud,
 * Shop and Areas run first because they create the shop, the four area panels and the spawner that
 * the later builders reach through GameRefs. The last steps wire objects that only exist once all
 * builders have run.
 */
using System.Collections.Generic;
using System.Linq;
using Coffee.UIEffects;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>The game scene (build index 1): the shop and the areas the map travels to, under GameCanvas.</summary>
    public static partial class Scenes
    {
        /// <summary>The game scene's objects the builders of each area share.</summary>
        public sealed class GameRefs
        {
            /// <summary>
            /// Set by BuildGame before any builder runs; builders write the GameManager's inspector
            /// fields through it rather than looking it up.
            /// </summary>
            public GameManager Manager;
            public GameObject Canvas;
            /// <summary>
            /// Set by Shop; Sanctuary, Bazaar, Station and Coven are set by Areas, so only builders
            /// called after Areas may parent objects to them.
            /// </summary>
            public GameObject Shop;
            public GameObject Sanctuary;
            public GameObject Bazaar;
            public GameObject Station;
            public GameObject Coven;
            /// <summary>
            /// Created hidden at the root by BuildGame and built by MenuCanvas as the pause menu.
            /// </summary>
            public GameObject MenuCanvas;
            /// <summary>
            /// Set by Shop when it adds the CustomerSpawner to CustomerSlots; also stored as
            /// GameManager.customerSpawner.
            /// </summary>
            public CustomerSpawner Spawner;
            /// <summary>The order picker the station's tools open (Cauldron, MagicCircle, WandBox, WaterBowl): root, then child 0 "RecipeSelectionPanel".</summary>
            public GameObject RecipeSelectionPanel;
        }

        /// <summary>
        /// Builds the whole game scene; the order of the calls below matters, since each builder
        /// relies on objects created by those before it.
        /// </summary>
        public static void BuildGame()
        {
            // Core's flag is false here and true in BuildMainMenu.
            Core(false);
            var g = new GameRefs();

            // This object ends up holding the localization suffix manager, GameManager,
            // UnlockablesManager and PauseManager.
            GameObject managerObject = Go("GameManager");
            managerObject.Add<LocalizationSuffixManager>();
            g.Manager = managerObject.Add<GameManager>();
            // Runs right after GameManager is added, so the tables and the starting state are in
            // place before any builder reads or extends the manager.
            GameData(g.Manager);
            // Kept in a local so its alertPhotobook can be filled at the end, once Hud has created
            // that panel.
            UnlockablesManager unlockables = managerObject.Add<UnlockablesManager>(u => u.unlockables = Tables.Unlockables);

            g.Canvas = Go("GameCanvas");
            g.Canvas.Add<Canvas>();
            g.Canvas.Add<GraphicRaycaster>();
            // Added disabled; its tutorial list is set now, while it stays off.
            g.Canvas.Add<TutorialManager>(t => t.Set("tutorialList", Tables.Tutorials)).enabled = false;

            // Null parent puts the menu canvas at the scene root, not under GameCanvas; false
            // keeps it hidden.
            g.MenuCanvas = Go("MenuCanvas", (Transform)null, false);
            // True makes this the pause menu, and GameCanvas is handed to it as the Menu's
            // GameCanvas.
            MenuCanvas(g.MenuCanvas, g.Canvas, true);
            GameObject controller = Go("Controller", g.Canvas, false);
            // Set writes GameCanvas fields by their name, so the strings must match the
            // component's field names exactly.
            g.Canvas.Add<GameCanvas>(c => c.Set("MenuCanvas", g.MenuCanvas).Set("Controller", controller));
            managerObject.Add<PauseManager>(p => p.menu = g.MenuCanvas);
            // The normal cursor starts visible and the holding cursor hidden.
            g.Manager.normalCursor = Panel("NormalCursor", g.Canvas);
            g.Manager.holdingCursor = Panel("HoldingCursor", g.Canvas, false);
            // The CanvasGroup is created on GameCanvas here and handed straight to the camera
            // target controller.
            Go("RTSCameraTarget").Add<RTSCameraTargetController>(r => r.uiCanvas = g.Canvas.Add<CanvasGroup>());

            // Hud must run before Shop, because Shop reads nothing from it but the alert wiring at
            // the end needs Hud's alertPhotobook.
            Hud(g);
            Shop(g);
            // Areas must precede every builder that parents to Sanctuary, Bazaar, Station or
            // Coven, or those GameRefs fields would still be null.
            Areas(g);
            Prefabs(g);
            // Each job's objects, in the file of its area.
            DayCycle(g);
            Tutorial(g);
            Orders(g);
            Visitors(g);
            Station(g);
            StationCrafts(g);
            ShopTools(g);
            Sanctuary(g);
            Upgrades(g);
            Bazaar(g);
            Coven(g);
            Grimoire(g);
            StationEntry(g);
            PauseMenu(g);
            // Only valid after Hud, which created alertPhotobook hidden.
            unlockables.alertPhotobook = g.Manager.alertPhotobook;
            // Each area's header refreshes the counters after the area's own OnEnable (the altar's reset among them).
            foreach (GameObject area in new[] { g.Sanctuary, g.Bazaar, g.Station, g.Coven })
                area.transform.Find("DayInfo").SetAsLastSibling();
        }

        /// <summary>
        /// Builders implemented in each area's own file; BuildGame fixes their order.
        /// </summary>
        static partial void DayCycle(GameRefs g);
        static partial void Tutorial(GameRefs g);
        static partial void Orders(GameRefs g);
        static partial void Visitors(GameRefs g);
        static partial void Station(GameRefs g);
        static partial void StationCrafts(GameRefs g);
        static partial void ShopTools(GameRefs g);
        static partial void Sanctuary(GameRefs g);
        static partial void Upgrades(GameRefs g);
        static partial void Bazaar(GameRefs g);
        static partial void Coven(GameRefs g);
        static partial void Grimoire(GameRefs g);
        static partial void StationEntry(GameRefs g);
        static partial void PauseMenu(GameRefs g);

        /// <summary>The data tables and per-witch dictionaries GameManager holds in the inspector.</summary>
        static void GameData(GameManager m)
        {
            m.ingredients = Tables.Ingredients;
            m.recipes = Tables.Recipes;
            m.customers = Tables.Customers;
            m.customerItems = Tables.CustomerItems;
            m.quests = Tables.Quests;
            m.ritualList = Tables.Rituals;
            m.achievements = Tables.Achievements;
            m.shopUpgrades = Tables.ShopUpgrades;
            m.sanctuaryUpgrades = Tables.SanctuaryUpgrades;
            m.stationUpgrades = Tables.StationUpgrades;
            m.uiTexts = Tables.UITexts;
            m.witches = Tables.Witches;
            // A new run knows the first tier's potions and wands.
            m.unlockedPotions = Tables.Recipes.recipes.FindAll(r => r.Type == "Potion" && r.Tier == 1).ConvertAll(r => r.Name);
            m.unlockedWands = Tables.Recipes.recipes.FindAll(r => r.Type == "Wand" && r.Tier == 1).ConvertAll(r => r.Name);
            m.witchLines = Tables.WitchLines;
            // The animated upgrades' skeletons, found by a name that contains the upgrade's.
            foreach (ShopUpgrade u in Tables.ShopUpgrades.shopUpgrades.FindAll(u => u.IsAnimated))
                m.shopUpgradeAnimationSkeletons.Add(Skeleton(u.Name));
            foreach (SanctuaryUpgrade u in Tables.SanctuaryUpgrades.sanctuaryUpgrades)
                m.sanctuaryUpgradeAnimations.Add(Skeleton(u.Id + " " + u.Name));
            // A new run's opening balance, as the scene holds it.
            m.goldAmount = 100;
            m.reputationAmount = 50;
            // The number of targets a thief hex needs.
            m.numOfTargetsNeededToHexThieves = 3;
            // A red tint for gold losses and a green tint for gains.
            m.goldReducedColor = new Color32(255, 158, 158, 255);
            m.goldGainedColor = new Color32(158, 255, 176, 255);
            // Every witch of the table, 1001-1012 in its order (CovenManager pairs witches[i] with the i-th key; CheckForUnlocks
            // reads each witch's key, 1001's too), each at familiarity 0, not completed, chat at the first scripted line (Chat2).
            for (int id = 1001; id <= 1012; id++)
            {
                // The indexer sets or overwrites the entry, so the loop fills exactly twelve keys,
                // 1001 through 1012, in each of the three dictionaries.
                m.witchFamiliarityLevels[id] = 0;
                m.witchChatProgresses[id] = 2;
                m.witchCompletionInfoList[id] = false;
            }
            // The basic witch (1001) comes to the counter from the start; the others are added as the coven unlocks them.
            m.unlockedWitchesAtCovenNames.Add("basic_witch");
        }

        /// <summary>A skeleton asset (blank art) with the given name and animations.</summary>
        public static SkeletonDataAsset Skeleton(string name, params string[] animations)
        {
            // A fresh asset on every call, so two calls with the same name give two separate
            // objects.
            var asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            asset.name = name;
            // With no animations passed, as from GameData, the list stays empty.
            asset.animationNames.AddRange(animations);
            return asset;
        }

        /// <summary>The always-visible counters, drawers and buttons of GameCanvas.</summary>
        static void Hud(GameRefs g)
        {
            // Puts the counters, drawers, curtain and photobook alert directly under GameCanvas,
            // storing each in its GameManager field.
            GameManager m = g.Manager;
            Transform c = g.Canvas.transform;
            // The counters start showing "0"; the real amounts are set on the manager in GameData.
            m.goldAmountText = Text("GoldAmount", c, "0");
            m.reputationAmountText = Text("ReputationAmount", c, "0");
            m.giftAmountText = Text("GiftAmount", c, "0");
            m.dayInfoText = Text("DayInfoText", c);
            Panel("GoldImage", c);
            Panel("InventoryButton", c);

            // Placed at x -600, the same value as its drawer's closedX, so the inventory starts in
            // its closed position.
            GameObject inventory = Panel("Inventory", c).At(-600f, 0f);
            inventory.Add<PanelDrawer>(d => d.closedX = -600f);
            m.inventoryContent = InventoryList(inventory);
            GameObject orders = Panel("Orders", c);
            orders.Add<PanelDrawer>(d => d.closedX = 600f);
            // Orders are listed under this plain child of the drawer, not under the drawer itself.
            m.ordersContent = Go("OrdersContent", orders).transform;

            GameObject curtain = Panel("SceneTransitionCurtain", c);
            // Relies on Panel having given the curtain a CanvasGroup; alpha 0 makes it start fully
            // transparent.
            curtain.GetComponent<CanvasGroup>().alpha = 0f;
            m.sceneTransitionCurtain = curtain;
            // Hidden; BuildGame later also hands it to UnlockablesManager.
            m.alertPhotobook = Panel("AlertPhotobook", c, false);
        }

        /// <summary>The shop: counter slots with their spawner, stains, familiar, wand, sign and the new-game panels.</summary>
        static void Shop(GameRefs g)
        {
            // Builds the shop panel: the three customer slots and targets, the spawner and
            // encounter manager, stains, familiar, wand, sign and the new-game panels, then the
            // ShopTimer that references them.
            GameManager m = g.Manager;
            g.Shop = Panel("Shop", g.Canvas);
            m.shopParent = g.Shop;
            Transform shop = g.Shop.transform;

            GameObject slots = Go("CustomerSlots", shop);
            var slotList = new List<Transform>();
            for (int i = 1; i <= 3; i++)
            {
                // x = -400 + 400 × (i − 1) gives -400, 0 and 400 for slots 1 to 3; each target
                // slot shares its slot's x at y -200.
                slotList.Add(Go("CustomerSlot" + i, slots).At(-400 + 400 * (i - 1), 0).transform);
                m.customerTargetSlots.Add(Go("CustomerTargetSlot" + i, shop).At(-400 + 400 * (i - 1), -200).transform);
            }
            g.Spawner = slots.Add<CustomerSpawner>(s =>
            {
                s.customerSlots = slotList;
                s.initialDelay = 2f;
                s.customerSpawnRate = 10.5f;
                // Set writes these two fields by name, for fields the builder cannot assign
                // directly.
                s.Set("customerApproachDuration", 1f).Set("bubbleRevealDuration", 0.5f);
                s.thiefInitialDelay = 5f;
                s.thiefStealingFrequency = 3f;
                s.commonerCustomerSprites = new List<Sprite> { Art("uncle"), Art("boy1"), Art("auntie"), Art("girl2"), Art("boy2") };
                s.middlerCustomerSprites = new List<Sprite> { Art("bard"), Art("catgirl"), Art("orc"), Art("girl3") };
                // Art is applied to the twelve witch names in the order listed.
                s.witchCustomerSprites = new[] { "basic_witch", "good_witch", "bad_witch", "wild_witch", "shaman", "mystic", "lunar_witch", "solar_witch", "brewmistress", "ritualist", "timekeeper", "bookworm_witch" }.Select(Art).ToList();
                s.lordCustomerSprites = new List<Sprite> { Art("fashionista"), Art("doctor"), Art("chef") };
                s.royalCustomerSprites = new List<Sprite> { Art("queen"), Art("bodyguard"), Art("king") };
            });
            m.customerSpawner = g.Spawner;
            m.randomEncounterManager = slots.Add<RandomEncounterManager>();

            // The stain row sits at y -320, and its slots at x -300, 0 and 300 by the same formula
            // as the customer slots.
            GameObject stains = Go("StainSlots", shop).At(0, -320);
            var stainSlots = new List<Transform>();
            for (int i = 1; i <= 3; i++)
                stainSlots.Add(Go("StainSlot" + i, stains).At(-300 + 300 * (i - 1), 0).transform);
            m.stainSpawner = stains.Add<StainSpawner>(s => s.Set("stainSlots", stainSlots));

            // The familiar lives in the shop, so each day's opening of the shop runs its OnEnable (its hunger) again.
            GameObject familiar = Panel("Familiar", shop).Tagged("Familiar").At(-750, -300).Sized(150, 150);
            // The collider matches the familiar's 150 by 150 size.
            familiar.Add<BoxCollider2D>().size = new Vector2(150f, 150f);
            Go("SkeletonGraphic (Familiar)", familiar).Add<SkeletonGraphic>().skeletonDataAsset = FamiliarSkeleton();
            m.familiar = familiar.Add<FamiliarHunger>(f =>
            {
                f.hungerIndicator = Panel("HungerIndicator", familiar, false);
                f.hungerRangeMin = 20f;
                // Hunger is configured with a range from 20 to 40.
                f.hungerRangeMax = 40f;
            });
            Sounds(m.familiar);
            Go("FamiliarRepChangeSpawnPoint", shop).At(-750, -200);

            GameObject wandHolder = Go("WAND", shop).At(750, -300);
            GameObject wand = Panel("Wand", wandHolder);
            Panel("WandGlow", wand, false);
            // Both effect components start disabled.
            wand.Add<UIEffect>().enabled = false;
            wand.Add<UIEffectTweener>().enabled = false;
            // A 20 by 20 trigger collider; Unity raises trigger events only when one of the
            // objects has a Rigidbody2D, and kinematic keeps physics from moving the wand.
            wand.Add<BoxCollider2D>(c => { c.isTrigger = true; c.size = new Vector2(20f, 20f); });
            wand.Add<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            wand.Add<HoverAnimation>();
            // upgradeImage is the wand's own Image, which Panel must have added; the two sprites
            // are listed in the order given.
            wand.Add<ShopUpgradeInfo>(u => { u.upgradeImage = wand.GetComponent<Image>(); u.upgradeSprites = new List<Sprite> { Art("Enchanted Wand"), Art("Superior Wand") }; });
            wand.Add<Wand>();
            Go("ArrowSpawnPointWand", shop);

            Go("ACTIVE4", shop);
            Go("OrderNoteTarget", shop);

            GameObject sign = Go("ShopSign", shop);
            Panel("ShopSignFrame", sign);
            Panel("ShopSignIcon", sign);

            // Both panels are built before ShopTimer so its fields can point at them.
            GameObject difficultyPanel = DifficultyPanel(shop);
            GameObject customizationPanel = CustomizationPanel(g);

            g.Shop.Add<ShopTimer>(t =>
            {
                // The timer text is placed on GameCanvas, not inside the shop.
                t.Set("timerText", (TMP_Text)Text("Timer", g.Canvas));
                // 180 seconds, so a day lasts three minutes.
                t.Set("dayDurationInSeconds", 180f);
                t.sceneTransitionButton = Button("SceneTransitionButton", shop).gameObject;
                t.mapButton = Button("MapButton", shop).gameObject;
                t.buildButton = Button("BuildButton", g.Canvas).gameObject;
                t.displayLastTutorialButton = TutorialReplayButton(shop);
                t.difficultyModeSelectionPanel = difficultyPanel;
                t.customizationPanel = customizationPanel;
                t.shopSign = sign;
                // The sign gets its Button here, after Panel and Go have built its frame and icon.
                t.shopSignButton = sign.Add<Button>();
            });
            Go("ShopMapButtonArrowSpawnPoint", shop);
            Go("BuildButtonArrowSpawnPoint", g.Canvas);
        }

        /// <summary>The areas the map travels to, each hidden until the player goes there.</summary>
        static void Areas(GameRefs g)
        {
            GameManager m = g.Manager;
            // Each chained assignment stores the same hidden panel in both GameManager and
            // GameRefs.
            m.sanctuaryParent = g.Sanctuary = Panel("Sanctuary", g.Canvas, false);
            m.bazaarParent = g.Bazaar = Panel("Bazaar", g.Canvas, false);
            m.craftingStationParent = g.Station = Panel("CraftingStation", g.Canvas, false);
            m.covenParent = g.Coven = Panel("Coven", g.Canvas, false);
        }

        /// <summary>The new game's difficulty choice: one button per mode, named after it.</summary>
        static GameObject DifficultyPanel(Transform shop)
        {
            // Hidden at first, with its tweener present but disabled.
            GameObject panel = Panel("DifficultyModeSelectionPanel", shop, false);
            panel.Add<UIEffectTweener>().enabled = false;
            TMP_Text name = Text("DifficultyName", panel);
            name.gameObject.Add<CanvasGroup>();
            TMP_Text description = Text("DifficultyDescription", panel);
            description.gameObject.Add<CanvasGroup>();
            var buttons = new List<GameObject>();
            // One button per mode, named "Normal", "Chill" or "Tough"; the difficulty name and
            // description texts are shared by all three buttons.
            foreach (string mode in new[] { "Normal", "Chill", "Tough" })
            {
                Button b = Button(mode, panel);
                b.gameObject.Add<CanvasGroup>();
                DifficultyModeSelectionButton s = b.gameObject.Add<DifficultyModeSelectionButton>(d =>
                {
                    d.difficultyNameText = name;
                    d.difficultyDescriptionText = description;
                    d.difficultyModeSelectionPanel = panel;
                });
                // A persistent listener, stored with the button like one wired in the inspector.
                b.onClick.AddPersistentListener(s, nameof(DifficultyModeSelectionButton.DifficultyModeSelectionButtonOnClick));
                buttons.Add(b.gameObject);
            }
            panel.Add<DifficultyModeSelectionPanel>(p =>
            {
                // The array keeps the loop's order: Normal, Chill, Tough.
                p.difficultyModeSelectionButtons = buttons.ToArray();
                p.difficultyDescriptionChill = Panel("DescriptionChill", panel);
                p.difficultyDescriptionNormal = Panel("DescriptionNormal", panel);
                p.difficultyDescriptionTough = Panel("DescriptionTough", panel);
                // The default description is a separate fourth panel beside the three per-mode
                // ones.
                p.difficultyDescriptionDefault = Panel("DescriptionDefault", panel);
            });
            return panel;
        }
    }
}
