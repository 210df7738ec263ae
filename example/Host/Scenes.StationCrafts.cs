/*
 * Builds the magic circle, wand box and water bowl tools on the crafting station, each with the
 * minigame prefab it opens, and stores the tracer, rune and draggable prefabs on the GameManager.
 * StationCrafts reuses the ClickDetectorPanel made by Station when it finds one, and it builds a
 * single MinigamePanel prefab that all three tools share. Small helpers shared by all three do the
 * repeated work: Zone makes square tagged triggers, Body gives something draggable a collider and
 * a gravity-free body, RunePrefab lays out the points to trace, and TracerPrefab makes the dragged
 * tracer. This needs an active "Audio" object in the scene and a loaded Tables.Recipes.
 */
using System.Collections.Generic;
using System.Reflection;
using Coffee.UIEffects;
using Spine.Unity;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The crafting station's tools besides the cauldron: the magic circle with the enchantment minigame (J10), the
    /// wand box with the wand charger (J11) and the water bowl with the poison cleaning minigame (J12).
    /// Positions are canvas units; every area and panel sits at the canvas origin, so local and world points agree.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Order: the sounds, then the shared click detector and backdrop, then the three tools,
        /// which each take the same two objects.
        /// </summary>
        static partial void StationCrafts(GameRefs g)
        {
            GameManager m = g.Manager;
            Transform station = g.Station.transform;
            // The leaves and the charging bar pick a random sound among these by name prefix.
            Transform audio = GameObject.Find("Audio").transform;
            // GameObject.Find only sees active objects, so an active object named "Audio" must be
            // in the scene; otherwise reading .transform above fails.
            foreach (string name in new[] { "TouchLeaf1", "TouchLeaf2", "WandUI1", "WandUI2" })
                Sound(name, audio);

            // If the lookup finds nothing, a new detector is built. ClickDetectorPanel is added
            // only when missing, so running after Station never adds a second copy.
            Transform found = station.Find("ClickDetectorPanel");
            GameObject clickDetector = found != null ? found.gameObject : Panel("ClickDetectorPanel", station, false);
            if (clickDetector.GetComponent<ClickDetectorPanel>() == null)
                clickDetector.Add<ClickDetectorPanel>();
            // One backdrop prefab serves all three tools, so changing it changes every minigame's
            // frame.
            GameObject minigamePanel = MinigamePanelPrefab();

            MagicCircle(g, clickDetector, minigamePanel);
            WandBox(g, clickDetector, minigamePanel);
            WaterBowl(g, clickDetector, minigamePanel);
        }

        /// <summary>The minigames' backdrop: root (faded), child 0 "MinigamePanel" with its CloseButton, which refunds ingredients.</summary>
        static GameObject MinigamePanelPrefab() => Prefab("MinigamePanel", p =>
        {
            // The close button gets ClosePanel first and RefundIngredients second, the reverse of
            // the brewing panel's close button.
            p.Add<CanvasGroup>();
            GameObject inner = Panel("MinigamePanel", p);
            CloseButton close = inner.Add<CloseButton>();
            Button button = Button("CloseButton", inner, close, nameof(CloseButton.ClosePanel));
            button.onClick.AddPersistentListener(close, nameof(CloseButton.RefundIngredients));
        });

        /// <summary>
        /// The ingredient pickers a minigame's boxes open. Vertical: child 0 "IngredientSelectionPanel" (CloseButton) with
        /// the cards four levels down in "IngredientSelectionPanelVerticalContent". Grid: the cards under child 0.
        /// </summary>
        static GameObject IngredientPanelPrefab(bool vertical) => Prefab(vertical ? "IngredientSelectionPanelVerticallyScrollableVariant" : "IngredientSelectionPanel", p =>
        {
            // The vertical version only lays out the Scroll, Viewport and content chain, with no
            // ScrollRect. The grid version puts a GridLayoutGroup on the inner panel.
            p.Add<CanvasGroup>();
            GameObject panel = Panel("IngredientSelectionPanel", p);
            panel.Add<CloseButton>();
            if (vertical)
                Go("IngredientSelectionPanelVerticalContent", Go("Viewport", Go("Scroll", panel)));
            else
                panel.Add<GridLayoutGroup>();
        });

        /// <summary>A trigger box with a tag.</summary>
        static GameObject Zone(string name, GameObject parent, string tag, float x, float y, float size)
        {
            // The Image gives the zone something to draw. The trigger box is square, with each
            // side equal to size.
            GameObject go = Go(name, parent).At(x, y).Tagged(tag);
            go.Add<Image>();
            var box = go.Add<BoxCollider2D>();
            box.size = new Vector2(size, size);
            box.isTrigger = true;
            return go;
        }

        /// <summary>Something the player drags onto a trigger: a box collider and a body without gravity.</summary>
        static void Body(GameObject go, float size)
        {
            // The box is square. Gravity is zeroed so the object stays where it is dropped.
            go.Add<BoxCollider2D>().size = new Vector2(size, size);
            go.Add<Rigidbody2D>().gravityScale = 0f;
        }

        /// <summary>A rune to trace: tag RuneShape, "Instance" points every 50 units from start to end, and the PathEnd trigger.</summary>
        static GameObject RunePrefab(string name, Vector2 start, Vector2 end) => Prefab(name, p =>
        {
            p.Tagged("RuneShape");
            p.Add<Image>();
            p.Add<CanvasGroup>();
            // count is the distance divided by 50, rounded up, and i runs from 0 to count
            // inclusive, so points are at most 50 apart. For example, the 600-wide charm line
            // gives count 12, which makes 13 points named "Instance" and "Instance (1)" to
            // "Instance (12)".
            int count = Mathf.CeilToInt(Vector2.Distance(start, end) / 50f);
            for (int i = 0; i <= count; i++)
            {
                Vector2 point = Vector2.Lerp(start, end, (float)i / count);
                Go(i == 0 ? "Instance" : "Instance (" + i + ")", p).At(point.x, point.y);
            }
            // The PathEnd trigger is 40 square and sits on the end point, where the tracer's
            // 20-unit box finds it.
            Zone("PathEnd", p, "PathEnd", end.x, end.y, 40);
        });

        /// <summary>A tracer the player drags along a rune: its own rect is the handle, a small collider finds PathEnd.</summary>
        static GameObject TracerPrefab<T>(string name, System.Action<T> inspector) where T : Component => Prefab(name, p =>
        {
            p.Add<Image>();
            p.Add<CanvasGroup>();
            Go("TracerGlow", p).Add<Image>();
            Body(p, 20);
            // The caller's setup code runs on the tracer component T added here.
            p.Add(inspector);
        });

        /// <summary>J10: the magic circle, and the enchantment minigame it opens.</summary>
        static void MagicCircle(GameRefs g, GameObject clickDetector, GameObject minigamePanel)
        {
            GameManager m = g.Manager;
            Transform station = g.Station.transform;
            Go("CandleMinigameIsLockedMessageSpawnPoint", station);
            Go("MagicCircleRepSpot", station);
            Go("MagicCircleGoldSpot", station);

            // Casting the tracer's own transform needs the prefab root to be a RectTransform.
            m.pathTracerPrefab = TracerPrefab<PathTracer>("PathTracer", t =>
            {
                t.tracerUI = (RectTransform)t.transform;
                t.successColor = Color.green;
                t.failColor = Color.red;
            });
            m.draggableCustomerItemPrefab = Prefab("DraggableCustomerItem", p =>
            {
                p.Add<CanvasGroup>();
                // The Image is created inside this setup code and handed straight to
                // CustomerItemInfo.
                p.Add<CustomerItemInfo>(c => c.customerItemImage = p.Add<Image>());
                Body(p, 50);
            });

            // There is one rune per Charm or Curse recipe, in table order, named by the recipe's
            // Name. All of them trace the same straight line from -300 to 300 at y 250.
            var runes = new List<GameObject>();
            foreach (Recipe r in Tables.Recipes.recipes)
                if (r.Type == "Charm" || r.Type == "Curse")
                    runes.Add(RunePrefab(r.Name, new Vector2(-300, 250), new Vector2(300, 250)));

            GameObject verticalPanel = IngredientPanelPrefab(true);
            GameObject enchantment = Prefab("Enchantment Minigame", p =>
            {
                p.Add<CanvasGroup>();
                GameObject glyph = Panel("RuneGlyph", p);
                glyph.GetComponent<CanvasGroup>().alpha = 0f;
                // The name must stay "IngredientSpawnPoint" and remain a direct child of the root,
                // because the manager below finds it by name.
                Go("IngredientSpawnPoint", p).At(-500, -250);
                GameObject itemSpawn = Go("CustomerItemSpawnPoint", p).At(-450, -250);
                // The snap target is a 150-square trigger at the circle's centre. The three
                // burners are 80 square, at x -200, 0 and 200, at y 150.
                Zone("MagicCircleSnapTarget", p, "MagicCircleSnapTarget", 0, 0, 150);
                for (int i = 0; i < 3; i++)
                    Zone("IncenseBurner" + (i + 1), p, "IncenseBurner", -200 + 200 * i, 150, 80);

                GameObject detector = Panel("ClickDetectorPanelEnchantmentMinigame", p, false);
                detector.Add<ClickDetectorPanel>();
                // Both picker fields point at the same vertical prefab. These boxes use the
                // minigame's own detector, not the station's.
                GameObject Box<T>(string name, float y) where T : Component
                {
                    GameObject box = Go(name, p).At(-600, y);
                    box.Add<Image>();
                    box.Add<T>().Set("ingredientSelectionPanelPrefab", verticalPanel).Set("ingredientSelectionPanelVerticalPrefab", verticalPanel)
                        .Set("clickDetectorPanel", detector);
                    return box;
                }
                GameObject oddities = Box<OdditiesBox>("OdditiesBox", 200);
                GameObject minerals = Box<MineralsBox>("MineralsBox", 0);
                GameObject plants = Box<PlantsBox>("PlantsBox", -200);

                // The idols start transparent and do not catch pointer hits. The curse idol sits
                // left at -150 and the charm idol right at 150.
                GameObject Idol(string name, float x)
                {
                    GameObject idol = Panel(name, p).At(x, -250);
                    idol.GetComponent<CanvasGroup>().alpha = 0f;
                    idol.GetComponent<Image>().raycastTarget = false;
                    Go("Highlight", idol, false);
                    idol.Add<EnchantmentIdol>();
                    return idol;
                }
                GameObject curse = Idol("CurseIdol", -150), charm = Idol("CharmIdol", 150);

                // The automation button starts transparent. Its Button calls
                // AutoCompleteEnchantment on the component it shares the button with.
                GameObject Automation(string name)
                {
                    GameObject button = Panel(name, p, false);
                    button.GetComponent<CanvasGroup>().alpha = 0f;
                    var auto = button.Add<AutocompleteEnchantment>();
                    button.Add<Button>().onClick.AddPersistentListener(auto, nameof(AutocompleteEnchantment.AutoCompleteEnchantment));
                    return button;
                }

                // Three candles beside the circle and three spots on it.
                var candles = new List<GameObject>();
                for (int i = 0; i < 3; i++)
                {
                    // For i = 0, 1, 2, the spots sit at x 250 and the candles at x 550, on the
                    // same y values of -150, 0 and 150.
                    GameObject spot = Zone("CandleSpot" + (i + 1), p, "CandleSpot", 250, -150 + 150 * i, 60);
                    Go("CandleHolder", spot);
                    GameObject candle = Panel("Candle" + (i + 1), p).At(550, -150 + 150 * i);
                    Go("Flame", candle, false);
                    candle.Add<UIEffect>().enabled = false;
                    candle.Add<UIEffectTweener>().enabled = false;
                    Body(candle, 20);
                    candle.Add<Candle>(c =>
                    {
                        // The candle's magicCircle is the minigame root, not the station's "Magic
                        // Circle" object.
                        c.magicCircle = p;
                        c.litSprite = Art("candle_lit");
                        c.unlitSprite = Art("candle_unlit");
                    });
                    candles.Add(candle);
                }
                // Both managers sit on the same root. CandleMinigameManager gets the glyph and the
                // three candles in spot order.
                p.Add<CandleMinigameManager>(c =>
                {
                    c.glyph = glyph;
                    c.candles = candles;
                });
                p.Add<EnchantmentMinigameManager>(e =>
                {
                    e.runeSprites = new List<Sprite> { Art("rune1"), Art("rune2"), Art("rune3") };
                    e.runeShapePrefabs = runes;
                    e.ingredientSpawnPoint = p.transform.Find("IngredientSpawnPoint");
                    e.customerItemSpawnPoint = itemSpawn.transform;
                    // The idols list holds the curse idol first, then the charm idol, the same two
                    // objects as the separate fields.
                    e.idols = new List<GameObject> { curse, charm };
                    e.curseIdol = curse;
                    e.charmIdol = charm;
                    e.automationButtonCharm = Automation("AutomationButtonCharm");
                    e.automationButtonCurse = Automation("AutomationButtonCurse");
                    e.odditiesBox = oddities;
                    e.mineralsBox = minerals;
                    e.plantsBox = plants;
                });
            });

            // The older tracers the circle holds (nothing opens them): a spell path tagged "Spell" (child 0 its art,
            // child 1 its waypoints) with a SpellTracer on it, and a SpellTracerAlt that finds the path by tag.
            GameObject spell = Prefab("Spell", p =>
            {
                p.Tagged("Spell");
                // The path has three points in a straight line, (-200, 0), (0, 0) and (200, 0).
                // Each one becomes a 30-square "Waypoint" trigger tagged "Untagged".
                var path = p.Add<PathCreation.PathCreator>(c => c.points.AddRange(new[] { new Vector3(-200, 0), new Vector3(0, 0), new Vector3(200, 0) }));
                Go("SpellArt", p).Add<Image>();
                GameObject waypoints = Go("Waypoints", p);
                foreach (Vector3 point in path.points)
                    Zone("Waypoint", waypoints, "Untagged", point.x, point.y, 30);
                GameObject tracer = Go("SpellTracer", p);
                tracer.Add<CanvasGroup>();
                Body(tracer, 10);
                tracer.Add<SpellTracer>(t =>
                {
                    // Set returns the tracer, so distanceThreshold is set on the same SpellTracer.
                    t.Set("path", path).distanceThreshold = 40f;
                    t.successColor = Color.green;
                    t.failColor = Color.red;
                });
            });
            GameObject spellTracer = Prefab("SpellTracerAlt", p =>
            {
                p.Add<CanvasGroup>();
                Body(p, 10);
                p.Add<SpellTracerAlt>(t =>
                {
                    t.distanceThreshold = 40f;
                    t.successColor = Color.green;
                    t.failColor = Color.red;
                });
            });

            // Hovering shows child 0 and hides child 2.
            GameObject circle = Panel("Magic Circle", station).At(0, -100);
            // The children are created in the order hover, art, idle; this order gives the index
            // positions that the hover comment relies on.
            Go("MagicCircleHover", circle, false);
            Go("MagicCircleArt", circle);
            Go("MagicCircleIdle", circle);
            circle.Add<HoverAnimation>();
            circle.Add<MagicCircle>(c =>
            {
                // The enchantment minigame goes in through the field named "candleMinigamePrefab".
                // All these strings must match fields on MagicCircle.
                c.Set("minigamePanelPrefab", minigamePanel).Set("candleMinigamePrefab", enchantment).Set("spellPrefab", spell).Set("spellTracerPrefab", spellTracer)
                    .Set("recipeSelectionPanelPrefab", g.RecipeSelectionPanel);
                c.clickDetector = clickDetector;
            });
        }

        /// <summary>J11: the wand box, and the wand charger it opens (leaves, dirt, charging bar, gem).</summary>
        static void WandBox(GameRefs g, GameObject clickDetector, GameObject minigamePanel)
        {
            Transform station = g.Station.transform;
            Go("NoOrdersSpotWandBox", station);

            GameObject starParticle = Prefab("StarParticle", p => p.Add<CanvasGroup>());
            // Top is at +400 and Bottom at -400, so the bar spans 800 units. The indicator starts
            // at the top, and the 50-square target zone sits in the middle.
            GameObject bar = Prefab("CrystalChargingBar", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>();
                GameObject zone = Zone("TargetZone", p, "TargetZone", 0, 0, 50);
                GameObject top = Go("Top", p).At(0, 400);
                GameObject bottom = Go("Bottom", p).At(0, -400);
                GameObject indicator = Go("Indicator", p).At(0, 400);
                indicator.Add<Image>();
                Body(indicator, 10);
                indicator.Add<CrystalChargingIndicator>();
                GameObject skipper = Panel("TimeSkipperButton", p, false);
                var charging = p.Add<CrystalChargingBar>(c =>
                {
                    c.targetZone = zone.transform;
                    c.indicator = indicator;
                    c.top = top.transform;
                    c.bottom = bottom.transform;
                    c.starParticle = starParticle;
                    c.timeSkipperButton = skipper;
                });
                // The skip button is wired only after CrystalChargingBar exists, because its
                // listener needs that instance.
                skipper.Add<Button>().onClick.AddPersistentListener(charging, nameof(CrystalChargingBar.ChargeWandAutomatically));
                // The click area is given the bar's root object, not the CrystalChargingBar
                // component.
                Go("ClickArea", p).Add<CrystalChargingClickDetector>(d => d.crystalChargingBar = p);
            });

            // One gem sprite per wand, found by a part of its name.
            var gemSprites = new List<Sprite>();
            // There are fourteen gem names, giving sprites such as "gem_lunar", in this order.
            foreach (string name in new[] { "lunar", "void", "elder", "earthen", "solar", "luminous", "allpurpose", "fire", "water", "air", "smart", "elemental", "clockwork", "celestial" })
                gemSprites.Add(Art("gem_" + name));
            GameObject gem = Prefab("Gem", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>();
                p.Add<RaycastHitThreshold>();
                Body(p, 40);
                p.Add<Gem>(c =>
                {
                    c.gemSprites = gemSprites;
                    c.isDraggable = true;
                });
            });

            GameObject wand = Prefab("Wand", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>();
                Go("WandCharge", p).Add<SkeletonGraphic>();
                // A red, a yellow and a green leaf: 1 + 2 + 3 clicks.
                var leaves = new List<GameObject>();
                string[] colours = { "red", "yellow", "green" };
                for (int i = 0; i < 3; i++)
                {
                    // The leaves sit at x -100, 0 and 100. Even indices are tagged LeafLeft and
                    // the middle one LeafRight. Each leaf takes its sprites from its colour, for
                    // example "red_leaf_left".
                    GameObject leaf = Panel("Leaf" + (i + 1), p).At(-100 + 100 * i, 50).Tagged(i % 2 == 0 ? "LeafLeft" : "LeafRight");
                    leaf.Add<Rigidbody2D>().gravityScale = 0f;
                    leaf.Add<HoverAnimation>();
                    leaf.Add<Leaf>(l =>
                    {
                        l.leftSprites = new List<Sprite> { Art(colours[i] + "_leaf_left") };
                        l.rightSprites = new List<Sprite> { Art(colours[i] + "_leaf_right") };
                    });
                    leaves.Add(leaf);
                }
                Go("ClickDetector", p).Add<WandMinigameClickDetector>();
                GameObject dirt = Go("DirtyLayer", p, false);
                dirt.Add<RawImage>();
                var mask = dirt.Add<ScratchCard.ScratchCardMaskUGUI>();
                // Both scratch components start switched off. When the mask's onCompleted fires,
                // it calls InstantiateCrystalChargingBar.
                mask.enabled = false;
                dirt.Add<ScratchCard.ScratchCardMaskUGUIDissolve>().enabled = false;
                GameObject clicksLeft = Go("ClicksLeftInfo", p);
                clicksLeft.Add<CanvasGroup>();
                GameObject detachAll = Panel("DetachAllLeavesButton", p, false);
                Go("GemSpawnPoint", p).At(-300, -200);
                Zone("GemSlot", p, "GemSlot", 0, 100, 60);
                var charger = p.Add<WandCharger>(w =>
                {
                    // Each wand's art by the number of hits (0, 1, 2).
                    foreach (FieldInfo f in typeof(WandCharger).GetFields())
                        if (f.FieldType == typeof(List<Sprite>))
                            ((List<Sprite>)f.GetValue(w)).AddRange(new[] { Art(f.Name + "0"), Art(f.Name + "1"), Art(f.Name + "2") });
                    // This adds fourteen 1x1 textures named dirty_wand0 to dirty_wand13, one for
                    // each gem name above.
                    for (int i = 0; i < 14; i++)
                        w.dirtyWandSprites.Add(new Texture2D(1, 1) { name = "dirty_wand" + i });
                    w.crystalChargingBarPrefab = bar;
                    w.gemPrefab = gem;
                    w.totalClickLeftText = Text("ClicksLeftText", clicksLeft);
                    w.clicksLeftInfo = clicksLeft;
                    w.leaves = leaves;
                    w.dirtyLayer = dirt;
                    w.detachAllLeavesButton = detachAll;
                    w.isNewMinigame = true;
                });
                // The detach button is wired once the charger exists, and it calls
                // DetachAllLeaves.
                detachAll.Add<Button>().onClick.AddPersistentListener(charger, nameof(WandCharger.DetachAllLeaves));
                mask.onCompleted.AddPersistentListener(charger, nameof(WandCharger.InstantiateCrystalChargingBar));
            });

            // The box sits at (-500, -100), the same point as Station's chest.
            GameObject box = Panel("Wand Box", station).At(-500, -100);
            box.Add<UIEffect>().enabled = false;
            box.Add<UIEffectTweener>().enabled = false;
            box.Add<HoverAnimation>();
            box.Add<WandBox>(b =>
            {
                // The minigame, wand and recipe picker prefabs are set by field name on WandBox.
                b.Set("minigamePanelPrefab", minigamePanel).Set("wandPrefab", wand).Set("recipeSelectionPanelPrefab", g.RecipeSelectionPanel);
                b.clickDetector = clickDetector;
            });
            Go("ArrowSpawnPointWandBox", station);
        }

        /// <summary>J12: the water bowl, and the poison cleaning minigame it opens (bowl, rune, sponge, stained item).</summary>
        static void WaterBowl(GameRefs g, GameObject clickDetector, GameObject minigamePanel)
        {
            GameManager m = g.Manager;
            Transform station = g.Station.transform;
            Go("PoisonMinigameIsLockedMessageSpawnPoint", station);
            Go("WaterBowlGoldSpot", station);
            Go("WaterBowlRepSpot", station);

            // Both symbols trace the same 400-wide line at y 300, so each gets 9 points, 50 apart.
            m.infernalWaterSymbolPrefab = RunePrefab("InfernalWaterSymbol", new Vector2(-200, 300), new Vector2(200, 300));
            m.holyWaterSymbolPrefab = RunePrefab("HolyWaterSymbol", new Vector2(-200, 300), new Vector2(200, 300));
            m.waterBowlPathTracerPrefab = TracerPrefab<WaterBowlPathTracer>("WaterBowlPathTracer", t =>
            {
                t.tracerUI = (RectTransform)t.transform;
                t.successColor = Color.green;
                t.failColor = Color.red;
                // The tracer holds the same infernal and holy bowl sprites as the WaterBowl below.
                t.infernalVariant = Art("water_bowl_infernal");
                t.holyVariant = Art("water_bowl_holy");
            });

            // The grid picker is built once and used only by this minigame's oddities box.
            GameObject panel = IngredientPanelPrefab(false);
            GameObject poison = Prefab("PoisonCleaningMinigame", p =>
            {
                p.Add<CanvasGroup>();
                // The bowl is a 100-square trigger at (-350, 200), and WaterBowlTarget sits below
                // it at (-350, 0).
                GameObject bowl = Zone("WaterBowl", p, "WaterBowl", -350, 200, 100);
                bowl.Add<CanvasGroup>();
                Go("WaterBowlTarget", p).At(-350, 0);
                GameObject detector = Panel("ClickDetectorPanelWaterBowl", p, false);
                detector.Add<ClickDetectorPanel>();
                GameObject oddities = Panel("OdditiesBox", p).At(-600, 250);
                // Set returns the box, so clickDetectorPanel goes on the same OdditiesBox. Only
                // the grid picker is set here.
                oddities.Add<OdditiesBox>(o => o.Set("ingredientSelectionPanelPrefab", panel).clickDetectorPanel = detector);
                GameObject platform = Panel("Platform", p, false);
                platform.GetComponent<CanvasGroup>().alpha = 0f;
                // The stained item: ten stains in a row, 60 units apart.
                GameObject item = Panel("CustomerItem", p, false).At(-100, 0);
                item.GetComponent<CanvasGroup>().alpha = 0f;
                for (int i = 0; i < 10; i++)
                {
                    // The stains sit at x 0, 60, up to 540 relative to the item. Each stain is a
                    // 20-square trigger that picks its art from one poison_stain sprite.
                    GameObject stain = Zone("Stain" + (i + 1), item, "Stain", 60 * i, 0, 20);
                    stain.Add<CanvasGroup>();
                    stain.Add<Stain>(s => s.stainVariations = new List<Sprite> { Art("poison_stain") });
                    stain.Add<FadeAndDestroyObject>();
                }
                // The sponge starts transparent. Its wet layer also starts at alpha 0, and a
                // 10-square box lets it touch the stains.
                GameObject sponge = Panel("Sponge", p, false).At(-550, 0);
                sponge.GetComponent<CanvasGroup>().alpha = 0f;
                Go("SpongeHint", sponge).Add<CanvasGroup>();
                Go("SpongeArt", sponge).Add<Image>();
                Go("SpongeWet", sponge).Add<CanvasGroup>().alpha = 0f;
                Body(sponge, 10);
                sponge.Add<DraggableSponge>();
                // The manager gets the item, the sponge, the platform and the oddities box
                // directly.
                p.Add<PoisonCleaningMinigameManager>(c =>
                {
                    c.customerItem = item;
                    c.sponge = sponge;
                    c.platform = platform;
                    c.odditiesBox = oddities;
                });
            });

            GameObject bowlTool = Panel("Water Bowl", station).At(500, -100);
            // Child 1 is the water, whose art shows the bowl's state (CraftingStationAudioManager on entry).
            Panel("Rim", bowlTool);
            // Rim is created first and Water second, so the water is child 1.
            Panel("Water", bowlTool);
            bowlTool.Add<HoverAnimation>();
            bowlTool.Add<WaterBowl>(w =>
            {
                w.minigamePanelPrefab = minigamePanel;
                w.poisonCleaningMinigamePrefab = poison;
                // The older bowl minigame the inspector still holds; nothing opens it.
                w.waterBowlMinigamePrefab = Prefab("WaterBowlMinigame", p => p.Add<WaterBowlMinigameManager>());
                w.recipeSelectionPanelPrefab = g.RecipeSelectionPanel;
                w.clickDetector = clickDetector;
                // The infernal, holy and plain sprites give the bowl its three looks.
                w.infernalVariant = Art("water_bowl_infernal");
                w.holyVariant = Art("water_bowl_holy");
                w.defaultVariant = Art("water_bowl");
            });
        }
    }
}
