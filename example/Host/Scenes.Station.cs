/*
 * Builds the cauldron side of the crafting station under g.Station and stores the prefabs it makes
 * on the GameManager: the draggable ingredient, the custom potion, the grimoire doodle and the
 * warning message. It also gives the brewing panel to the RecipeInfo on m.recipePrefab. One
 * ClickDetectorPanel object and one pair of ingredient panel prefabs are made first and handed to
 * the cauldron and to all three boxes. RecipeProgressPanel builds its slot prefabs and the
 * stirring minigame before the panel prefab that refers to them. InventoryList is separate: its
 * caller gets back the scroll content to fill.
 */
using Coffee.UIEffects;
using System.Collections.Generic;
using Spine.Unity;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The crafting station's cauldron side (J08, J09): the cauldron with its order picker, progress panel and stirring
    /// minigame, the plant/mineral/oddity boxes with their ingredient panels, the chest, the mortar and pestle; and the
    /// inventory drawer's list with its type tabs (J26). World units are screen pixels; the stir bar is 10 units wide.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Runs top to bottom. The click detector comes first because the cauldron and each box are
        /// given it, and the progress panel is built before the two prefabs that point at it.
        /// </summary>
        static partial void Station(GameRefs g)
        {
            GameManager m = g.Manager;
            Transform station = g.Station.transform;

            // StationCrafts looks this object up by the name "ClickDetectorPanel" under the
            // station and reuses it. If the name changed, it would build a second detector, and
            // the two sides of the station would no longer share one.
            GameObject clickDetector = Go("ClickDetectorPanel", station, false);
            clickDetector.Add<Image>();
            clickDetector.Add<ClickDetectorPanel>();

            // The tag lets other code find the cauldron. The 300x300 size matches the trigger box
            // below, so the drawn area and the hit area line up.
            GameObject cauldron = Panel("Cauldron", station).Tagged("Cauldron").At(0, -150).Sized(300, 300);
            Go("SkeletonGraphic (Cauldron)", cauldron).Add<SkeletonGraphic>(s => { s.startingAnimation = "idle"; s.startingLoop = true; });
            cauldron.Add<BoxCollider2D>(b => { b.size = new Vector2(300, 300); b.isTrigger = true; });
            cauldron.Add<HoverAnimation>();
            // The recipe picker comes from GameRefs and is set by field name through Set, so the
            // string must match a field on Cauldron.
            cauldron.Add<Cauldron>(c => c.clickDetector = clickDetector).Set("recipeSelectionPanelPrefab", g.RecipeSelectionPanel);
            // The boiling animation lives under the cauldron, but the manager holds the reference.
            // The cauldron's base colour is reset to plain white here.
            m.boilingAnimation = Go("BoilingAnimation", cauldron, false);
            m.originalCauldronColor = Color.white;
            Go("ArrowSpawnPointCauldron", station);
            // "Center" sits on the cauldron's own point, (0, -150), and the spoon below circles
            // the cauldron's transform at a radius of 100.
            Go("Center", station).At(0, -150);
            GameObject spoon = Panel("Spoon", station).At(0, -50);
            // The spoon keeps up with the pointer at 30 frames a second.
            spoon.Add<SpoonAlt>(s => { s.circleCenter = cauldron.transform; s.radius = 100f; s.moveSpeed = 30f; });
            Panel("Grimoire", station).At(-300, 200);
            Go("WarningMessageSpawnPoint", station).At(0, 300);

            // The chest sits at (-500, -100), the same point that StationCrafts gives the Wand
            // Box.
            GameObject chest = Panel("CraftingStationChest", station).At(-500, -100);
            Go("SkeletonGraphic (Chest)", chest).Add<SkeletonGraphic>(s => { s.startingAnimation = "Close"; s.startingLoop = true; });
            chest.Add<CraftingStationChest>();

            // Both picker prefabs are built once here and shared by all three boxes, so a change
            // to either one reaches every box.
            GameObject panel = IngredientSelectionPanel();
            GameObject vertical = IngredientSelectionPanelVertical();
            // Plants and minerals sit in the bottom corners at y -350, and the oddities box sits
            // above the plants at y 50.
            Box<PlantsBox>("Plants Box", station, -400, -350, clickDetector, panel, vertical);
            Box<MineralsBox>("Minerals Box", station, 400, -350, clickDetector, panel, vertical);
            Box<OdditiesBox>("Oddities Box", station, -400, 50, clickDetector, panel, vertical);
            // These spawn points are given no position.
            Go("ArrowSpawnPointPlantBox", station);
            Go("ArrowSpawnPointMineralBox", station);

            Mortar(station);

            // The card gets what it needs to be dragged onto triggers: a body without gravity and
            // an 80x80 trigger box.
            m.draggableIngredientPrefab = IngredientCard("DraggableIngredient");
            m.draggableIngredientPrefab.Add<DraggableIngredient>();
            m.draggableIngredientPrefab.Add<Rigidbody2D>().gravityScale = 0f;
            m.draggableIngredientPrefab.Add<BoxCollider2D>(b => { b.size = new Vector2(80, 80); b.isTrigger = true; });
            // Lit up on an incense burner once the customer item is placed (CustomerItemInfo).
            m.draggableIngredientPrefab.Add<UIEffect>().enabled = false;
            m.draggableIngredientPrefab.Add<UIEffectTweener>().enabled = false;

            GameObject progressPanel = RecipeProgressPanel();
            // This needs m.recipePrefab to be set already and to carry a RecipeInfo before Station
            // runs, because the brewing panel is written into that component.
            m.recipePrefab.GetComponent<RecipeInfo>().recipeProgressPanelPrefab = progressPanel;
            // The custom potion refers to the same brewing panel prefab as the recipe prefab. Its
            // ScrollItemDragForwarder is added but switched off.
            m.customPotionPrefab = Prefab("CustomPotion", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>();
                p.Add<ReactToPointer>();
                p.Add<RecipeInfo>(r => r.recipeProgressPanelPrefab = progressPanel);
                p.Add<ScrollItemDragForwarder>().enabled = false;
            });
            m.grimoireDoodlePrefab = Prefab("GrimoireDoodle", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>();
                p.Add<FadeAndDestroyObject>();
                p.Add<GrimoireDoodle>(d =>
                {
                    // There is one doodle per recipe whose Type is "Potion", in table order, named
                    // "doodle_" plus the recipe's Id; for example, Id 7 gives "doodle_7". This
                    // needs Tables.Recipes to be loaded, and no Potion rows gives an empty list.
                    d.grimoireDoodleSprites = Tables.Recipes.recipes.FindAll(r => r.Type == "Potion").ConvertAll(r => Art("doodle_" + r.Id));
                    d.customRecipeDoodleSprite = Art("doodle_custom");
                });
            });
            m.warningMessagePrefab = Prefab("WarningMessage", p =>
            {
                // The warning starts fully transparent at alpha 0.
                p.Add<CanvasGroup>().alpha = 0f;
                p.Add<FadeAndDestroyObject>();
                Text("Text", p);
            });
        }

        /// <summary>A box on the station that opens its ingredient panel on click.</summary>
        static void Box<T>(string name, Transform station, float x, float y, GameObject clickDetector, GameObject panel, GameObject vertical) where T : MonoBehaviour
        {
            // Add<HoverAnimation>() returns the component, so .gameObject steps back to the box
            // before T is added. The three strings must match field names on T.
            Panel(name, station).At(x, y).Add<HoverAnimation>().gameObject.Add<T>().Set("clickDetectorPanel", clickDetector).Set("ingredientSelectionPanelPrefab", panel).Set("ingredientSelectionPanelVerticalPrefab", vertical);
        }

        /// <summary>The boxes' panel: its first child "IngredientSelectionPanel" holds the cards and closes the panel.</summary>
        static GameObject IngredientSelectionPanel() => Prefab("IngredientSelectionPanel", p =>
        {
            p.Add<CanvasGroup>();
            // The picker is placed at (0, 350).
            p.At(0, 350);
            GameObject list = Panel("IngredientSelectionPanel", p);
            list.Add<GridLayoutGroup>();
            // The CloseButton component sits on the inner list, while the button itself is a child
            // of the root. Clicking it calls ClosePanel on the list's component.
            CloseButton close = list.Add<CloseButton>();
            Button("CloseButton", p, close, nameof(CloseButton.ClosePanel));
        });

        /// <summary>The vertical variant (used beside the enchantment minigame): cards four levels down its first children.</summary>
        static GameObject IngredientSelectionPanelVertical() => Prefab("IngredientSelectionPanelVerticallyScrollableVariant", p =>
        {
            p.Add<CanvasGroup>();
            GameObject list = Panel("IngredientSelectionPanel", p);
            list.Add<CloseButton>();
            GameObject scroll = Go("Scroll", list);
            ScrollRect rect = scroll.Add<ScrollRect>();
            // The cards go four levels below the root: root, then list, then Scroll, then
            // Viewport, then content. The casts need these transforms to be RectTransforms.
            rect.viewport = (RectTransform)Go("Viewport", scroll).transform;
            rect.content = (RectTransform)Go("IngredientSelectionPanelVerticalContent", rect.viewport).transform;
        });

        /// <summary>
        /// The mortar (tag "Mortar") with its target spots as grandchildren, the pestle above it and their prefabs: the
        /// pestle target on layer "PestleTarget" and the pile of dust.
        /// </summary>
        static void Mortar(Transform station)
        {
            // The layer index is given to every pestle target made from the prefab below.
            int targetLayer = LayerMask.AddLayer("PestleTarget");
            GameObject mortar = Panel("Mortar", station).Tagged("Mortar").At(300, 0);
            mortar.Add<BoxCollider2D>(b => { b.size = new Vector2(200, 200); b.isTrigger = true; });
            mortar.Add<ReactToPointer>();
            mortar.Add<HoverAnimation>();
            mortar.Add<StationUnlockableInfo>(u => u.id = 100403).enabled = false;
            GameObject spotsParent = Go("PestleTargetSpots", mortar);
            var spots = new List<Transform>();
            // Names count up from 1: when the first spot is named, the list is still empty, so
            // Count + 1 gives "PestleTargetSpot1", and the fourth spot gets 4.
            foreach (Vector2 at in new[] { new Vector2(-50, 20), new Vector2(50, 20), new Vector2(0, -40), new Vector2(0, 60) })
                spots.Add(Go("PestleTargetSpot" + (spots.Count + 1), spotsParent).At(at.x, at.y).transform);
            Panel("MortarBowl", mortar);

            // One spark prefab is shared by every pestle target.
            GameObject spark = Prefab("Spark", p => p.Add<CanvasGroup>());
            mortar.Add<Mortar>(mo =>
            {
                mo.pestleTargetSpots = spots;
                mo.strongMortarSprite = Art("strong_mortar");
                mo.copperColor = new Color32(184, 115, 51, 255);
                mo.pestleTargetPrefab = Prefab("PestleTargetPrefab", p =>
                {
                    p.Tagged("PestleTarget").layer = targetLayer;
                    p.Add<Image>();
                    p.Add<CanvasGroup>();
                    p.Add<FadeAndDestroyObject>();
                    // The target's trigger starts switched off, and the pile of dust below starts
                    // fully transparent.
                    p.Add<CircleCollider2D>(c => { c.radius = 30f; c.isTrigger = true; }).enabled = false;
                    p.Add<PestleTarget>(t => { t.sparkPrefab = spark; t.successSprite = Art("pestle_target_success"); });
                });
                mo.pileOfDustPrefab = Prefab("PileOfDust", p =>
                {
                    p.Tagged("PileOfDust");
                    p.Add<Image>();
                    p.Add<CanvasGroup>().alpha = 0f;
                    p.Add<FadeAndDestroyObject>();
                    p.Add<Rigidbody2D>().gravityScale = 0f;
                    p.Add<BoxCollider2D>(b => { b.size = new Vector2(60, 60); b.isTrigger = true; });
                    p.Add<PileOfDust>();
                });
            });

            GameObject pestle = Panel("Pestle", station).At(300, 250);
            // The contact point is a child of the pestle, so it moves with the pestle.
            Pestle pe = pestle.Add<Pestle>(p =>
            {
                p.contactPoint = Go("ContactPoint", pestle).transform;
                p.strongPestleSprite = Art("strong_pestle");
            });
            Sounds(pe);
        }

        /// <summary>
        /// The brewing panel: the root (CanvasGroup) holds "StarRating" and "RecipeProgressPanel", under which the slots are
        /// laid out after the start-brewing and close buttons.
        /// </summary>
        static GameObject RecipeProgressPanel()
        {
            // These five prefabs are built before the panel prefab so that its setup code can hand
            // them to RecipeProgressPanel.
            GameObject slot = Prefab("IngredientSlot", p => p.Tagged("IngredientSlot").Add<Image>());
            GameObject result = Prefab("ResultSlot", p => p.Tagged("ResultSlot").Add<Image>());
            GameObject plus = Prefab("Plus", p => p.Add<Image>());
            GameObject arrow = Prefab("ProgressArrow", p => p.Add<Image>());
            GameObject minigame = StirringMinigame();
            return Prefab("RecipeProgressPanel", p =>
            {
                p.Add<CanvasGroup>();
                GameObject stars = Go("StarRating", p);
                stars.Add<CanvasGroup>();
                var starImages = new List<Image>();
                // Star1 to Star5 are added to the list in the same order they are created, so
                // index 0 is Star1.
                for (int i = 1; i <= 5; i++)
                    starImages.Add(Go("Star" + i, stars).Add<Image>());
                // The star images are set by field name ("stars"), while the rating text is
                // assigned directly.
                stars.Add<StarRating>(s => s.ratingText = Text("RatingText", stars)).Set("stars", starImages);
                GameObject panel = Go("RecipeProgressPanel", p).At(0, 250);
                RecipeProgressPanel r = panel.Add<RecipeProgressPanel>(rp =>
                {
                    rp.ingredientSlotPrefab = slot;
                    rp.resultSlotPrefab = result;
                    rp.plusPrefab = plus;
                    rp.arrowPrefab = arrow;
                    rp.cauldronMinigamePrefab = minigame;
                    rp.starRating = stars;
                });
                // The start button begins non-interactable. When pressed, it calls
                // InstantiateCauldronMinigame.
                Button start = Button("StartBrewingButton", panel, r, nameof(global::RecipeProgressPanel.InstantiateCauldronMinigame), false);
                start.interactable = false;
                r.startBrewingButton = start.gameObject;
                // The close button is a child of the root, not of the inner panel. Its listeners
                // are added in order, RefundIngredients and then CloseRecipeProgressPanel, so the
                // refund comes first.
                Button close = Button("CloseButton", p, r, nameof(global::RecipeProgressPanel.RefundIngredients));
                close.onClick.AddPersistentListener(r, nameof(global::RecipeProgressPanel.CloseRecipeProgressPanel));
                r.closeButton = close.gameObject;
                Go("ArrowSpawnPointResultSlot", panel);
            });
        }

        /// <summary>
        /// The stirring minigame: ten bar zones (tag "BarZone", index 0 leftmost, x -5..5), the indicator resting left of
        /// the bar (the spoon's turns push it in), the timer bottle and its fill image.
        /// </summary>
        static GameObject StirringMinigame() => Prefab("CauldronStirringMinigame", p =>
        {
            p.Add<CanvasGroup>();
            p.Add<FadeAndDestroyObject>();
            p.At(0, 300);
            var parts = new List<GameObject>();
            for (int i = 0; i < 10; i++)
            {
                // BarPart i is centred at -4.5 + i and is one unit wide. For example, i = 0 covers
                // -5 to -4 and i = 9 covers 4 to 5, so the ten parts tile -5 to 5 without gaps.
                GameObject part = Go("BarPart" + i, p).Tagged("BarZone").At(-4.5f + i, 0);
                part.Add<Image>();
                part.Add<BoxCollider2D>(b => { b.size = new Vector2(1, 1); b.isTrigger = true; });
                parts.Add(part);
            }
            // The indicator starts at -5.5, just left of BarPart0. It is a thin 0.1-wide kinematic
            // box, and its limits of -6 and 6 let it run one unit past either end of the bar.
            GameObject indicator = Go("CauldronIndicator", p).At(-5.5f, 0);
            indicator.Add<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            indicator.Add<BoxCollider2D>(b => b.size = new Vector2(0.1f, 1));
            indicator.Add<CauldronMinigameIndicator>(c => { c.minX = -6f; c.maxX = 6f; });
            GameObject timer = Go("Timer", p);
            // The bottle's skeleton is frozen.
            Go("SkeletonGraphic (Bottle)", timer).Add<SkeletonGraphic>(s => s.freeze = true);
            p.Add<BarColorInfoParser>(b =>
            {
                b.barParts = parts;
                b.indicator = indicator;
                b.timer = timer.transform;
                b.timerImage = Go("TimerFill", p).Add<Image>();
                // The bar colours are listed in the order green, yellow, red.
                b.colorSprites = new List<Sprite> { Art("bar_green"), Art("bar_yellow"), Art("bar_red") };
            });
        });

        /// <summary>
        /// The inventory drawer's list: a scroll view whose content (first child of the first child) holds the cards, and
        /// the Plant/Mineral/Oddity tabs of InventoryCategorizer. Returns the content.
        /// </summary>
        static Transform InventoryList(GameObject inventory)
        {
            GameObject scroll = Go("InventoryScrollView", inventory);
            ScrollRect rect = scroll.Add<ScrollRect>();
            rect.viewport = (RectTransform)Go("Viewport", scroll).transform;
            rect.content = (RectTransform)Go("InventoryContent", rect.viewport).transform;
            // The categorizer sits on the drawer itself and gets the ScrollRect, not the content.
            InventoryCategorizer tabs = inventory.Add<InventoryCategorizer>(c => c.scrollView = rect);
            foreach (string type in new[] { "Plant", "Mineral", "Oddity" })
            {
                Button tab = Button(type + "Tab", inventory);
                // Each tab first passes its own type string to SetCurrentTab, then calls
                // FilterByType, so the filter runs with the new tab already set.
                tab.onClick.AddPersistentListener(tabs, nameof(InventoryCategorizer.SetCurrentTab), type);
                tab.onClick.AddPersistentListener(tabs, nameof(InventoryCategorizer.FilterByType));
                // The field name comes from the lowercased type, so "Mineral" sets
                // "mineralButton"; renaming a field breaks this silently.
                tabs.Set(type.ToLower() + "Button", tab);
            }
            return rect.content;
        }
    }
}
