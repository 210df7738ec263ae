/*
 * Builds the visitor prefabs for the customer spawner and the random encounter manager, then
 * places the void jar and crystal orb in the shop. Each visitor goes through Visitor, which gives
 * it the common image, fade, trigger box and zero scale and then runs a per-visitor build
 * callback, so the callback alone decides the child order the visitor scripts rely on. Small
 * helpers add the recurring parts: a spine child, the hidden order bubble, a disabled patience
 * bar, an empty fortune meter, orb zones, hex spots and slime pieces. The Z prefab and the hex
 * target prefab with the thief's tag are reused across several visitors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The visitors CustomerSpawner and RandomEncounterManager bring to the shop (J07, J16), and the shop tools they
    /// meet: the void jar that cleans slime and the crystal orb that tells fortunes.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Reads the spawner's per-class sprite lists, so those lists must already be filled when
        /// this runs.
        /// </summary>
        static partial void Visitors(GameRefs g)
        {
            GameManager m = g.Manager;
            CustomerSpawner s = g.Spawner;
            Transform shop = g.Shop.transform;

            // A returning customer finds its portrait among every customer's sprites by the order's orderedBy.
            s.customerSprites = s.commonerCustomerSprites.Concat(s.middlerCustomerSprites).Concat(s.witchCustomerSprites)
                .Concat(s.lordCustomerSprites).Concat(s.royalCustomerSprites).ToList();
            // The tutorial's second customer, who orders a wand, is a witch.
            m.tutorialWitchSprites = new List<Sprite> { s.witchCustomerSprites[0] };
            // The time and chain spirit chances are both set to 10.
            s.Set("timeSpiritProbability", 10).Set("chainSpiritProbability", 10);
            // Copies the manager's arrow prefab reference as it stands now; assigning a new one on
            // the manager later would not reach the spawner.
            s.arrowPrefab = m.arrowPrefab;

            // The plain customer is the only one here whose bubble carries day and gold texts plus
            // Accept and Reject buttons wired to the Customer by method name.
            s.customerPrefab = Visitor("Customer", null, p =>
            {
                Spine(p, "SkeletonGraphic (Customer)");
                GameObject order = Bubble(p);
                Customer c = p.Add<Customer>();
                c.dayText = Text("DaysLeft", order);
                c.goldText = Text("GoldOffered", order);
                Button("Reject", order, c, nameof(Customer.RejectOffer));
                Button("Accept", order, c, nameof(Customer.AcceptOrder));
                Patience(order);
            });
            // The returning and shady customers get the Waiting layout plus a Customer; the
            // inspector passes null, so it gets only the spine, bubble and patience.
            s.Set("returningCustomerPrefab", Waiting("ReturningCustomer", (p, patience) => p.Add<Customer>()));
            s.Set("shadyCustomerPrefab", Waiting("ShadyCustomer", (p, patience) => p.Add<Customer>()));
            s.Set("inspectorPrefab", Waiting("Inspector", null));
            // The potion junkie is handed the patience bar that Waiting built in its bubble.
            s.Set("potionJunkiePrefab", Waiting("PotionJunkie", (p, patience) => p.Add<PotionJunkie>(j => j.patience = patience)));
            m.potionJunkieRecipeNotePrefab = Prefab("PotionJunkieRecipeNote", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>();
                p.Add<ReactToPointer>();
                p.Add<PotionJunkieRecipeNote>();
            });

            s.thiefPrefab = Visitor("Thief", "Thief", p =>
            {
                Spine(p, "SkeletonGraphic (Thief)");
                Bubble(p);
                ThiefHexing(p.Add<Thief>());
            });

            s.fortuneTellingCustomerPrefab = Visitor("FortuneTellingCustomer", "FortuneTellingCustomer", p =>
            {
                Spine(p, "SkeletonGraphic (Customer)");
                Meter(Bubble(p));
                p.Add<Customer>();
                p.Add<FortuneCustomer>(f =>
                {
                    f.leaveDuration = 15;
                    f.zones = OrbZones(p, "FortuneOrbZone");
                    f.zoneNames = new List<string> { "T1", "T2", "T3" };
                });
            });

            // Built once and shared by both sheep variants as their zPrefab; its TutorialHint
            // child starts inactive.
            GameObject z = Prefab("Z", p =>
            {
                p.Tagged("Z");
                p.Add<Image>();
                p.Add<CanvasGroup>();
                Spine(p, "SkeletonGraphic (Z)");
                Go("TutorialHint", p, false);
                p.Add<FadeAndDestroy>();
                p.Add<SleepingGuyZ>();
            });
            // The sleeping sheep has no order bubble; the dreaming variant below adds one with a
            // fortune meter and orb zones like the fortune teller's.
            s.sleepingGuyPrefab = Visitor("SleepingGuy", "SleepingSheep", p =>
            {
                Spine(p, "SkeletonGraphic (Sheep)");
                p.Add<Customer>();
                p.Add<SleepingGuy>(sheep =>
                {
                    sheep.zPrefab = z;
                    sheep.leaveDuration = 20;
                });
            });
            s.Set("sleepingGuyDreamingVariantPrefab", Visitor("SleepingGuyDreaming", "DreamingSheep", p =>
            {
                Spine(p, "SkeletonGraphic (Sheep)");
                GameObject order = Bubble(p);
                order.Add<FadeAndDestroyObject>();
                Meter(order);
                p.Add<Customer>();
                p.Add<SleepingGuy>(sheep =>
                {
                    sheep.zPrefab = z;
                    sheep.leaveDuration = 20;
                    sheep.zones = OrbZones(p, "SheepOrbZone");
                    sheep.zoneNames = new List<string> { "T1", "T2", "T3" };
                });
            }));

            // The price label starts at "0"; the merchant keeps both buttons and its patience bar
            // as fields.
            s.merchantPrefab = Visitor("Merchant", "Merchant", p =>
            {
                Spine(p, "SkeletonGraphic (Merchant)");
                GameObject order = Bubble(p);
                GameObject offer = Go("Offer", order);
                Text("PriceText", Panel("PriceLabel", offer), "0");
                Go("IngredientImage", offer);
                Go("IngredientSpawnSpot", p);
                Go("MerchantGoldChangeIndicatorSpawnPoint", p);
                Merchant merchant = p.Add<Merchant>();
                merchant.rejectButton = Button("Reject", order, merchant, nameof(Merchant.RejectIngredient));
                merchant.acceptButton = Button("Accept", order, merchant, nameof(Merchant.SellIngredient));
                merchant.patience = Patience(order);
            });

            // The hostile cat differs only by the flag, which sets up its extra hidden vacuumable
            // layers in Cat.
            s.catInSlimePrefab = Cat("CatInSlime", false);
            s.Set("catInSlimeHostileVariantPrefab", Cat("CatInSlimeHostile", true));

            // Only the dark spirit gets hex targets, and its own slime pieces are left untagged.
            s.meanSpiritPrefab = SpiritVisitor("MeanSpirit", false);
            s.darkSpiritPrefab = SpiritVisitor("DarkSpirit", true);
            s.timeSpiritPrefab = SpiritVisitor("TimeSpirit", false);
            s.chainSpiritPrefab = SpiritVisitor("ChainSpirit", false);
            // A full canvas panel kept invisible at alpha 0 and with raycasts off so it doesn't
            // catch clicks meant for what lies under it.
            CanvasGroup vignette = Panel("DarkSpiritVignette", g.Canvas).GetComponent<CanvasGroup>();
            vignette.alpha = 0f;
            vignette.blocksRaycasts = false;

            // The fairy's start and end points sit at x -1000 and 1000 at the same height, so it
            // crosses the shop horizontally.
            m.fairySpawnPoint = Go("FairySpawnPoint", shop).At(-1000, 300).transform;
            m.fairyEndPoint = Go("FairyEndPoint", shop).At(1000, 300).transform;
            m.randomEncounterManager.Set("wanderingFairyPrefab", Prefab("WanderingFairy", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>();
                Spine(p, "SkeletonGraphic (Fairy)");
                p.Add<WanderingFairy>();
            }));

            // The void jar: dragged over slime, it pulls the pieces into its vacuum point.
            GameObject jar = Go("VoidJar", shop).At(-800, -400);
            // The jar sits at (-800, -400), mirroring the crystal orb at (800, -400).
            jar.Add<Image>();
            Spine(jar, "SkeletonGraphic (VoidJar)");
            jar.Add<VoidJar>(v => v.vacuumPoint = Go("VacuumPoint", jar));
            jar.Add<CapsuleCollider2D>(c => { c.size = new Vector2(100, 100); c.isTrigger = true; });
            // A Rigidbody2D is needed for Unity 2D trigger contacts; zero gravity keeps the
            // dragged jar from falling.
            jar.Add<Rigidbody2D>().gravityScale = 0f;
            jar.Add<HoverAnimation>();
            Go("ArrowSpawnPointVoidJar", shop);

            // The crystal orb: its art (child 0), particles (child 1) and hint arrow (child 2).
            GameObject orb = Go("Crystal Orb", Go("CRYSTALORB", shop).At(800, -400));
            orb.Add<Image>();
            // The orb's spine art starts inactive and loops "lvl-1" once switched on; the
            // particles also start inactive.
            Go("SkeletonGraphic (Orb)", orb, false).Add<SkeletonGraphic>(a => { a.startingAnimation = "lvl-1"; a.startingLoop = true; });
            Go("Particles", orb, false).Add<ParticleSystem>();
            Panel("Arrow", orb).GetComponent<CanvasGroup>().alpha = 0f;
            orb.Add<CrystalOrb>();
            orb.Add<CircleCollider2D>(c => { c.radius = 40; c.isTrigger = true; });
            orb.Add<Rigidbody2D>().gravityScale = 0f;
            orb.Add<HoverAnimation>();
            Go("ArrowSpawnPointCrystalOrb", shop);
        }

        /// <summary>A visitor prefab: portrait, fade-out, a trigger box the tools and orders meet; it grows in from scale 0.</summary>
        static GameObject Visitor(string name, string tag, Action<GameObject> build) => Prefab(name, p =>
        {
            // A null tag leaves the prefab untagged; Waiting always passes the name as the tag.
            if (tag != null)
                p.Tagged(tag);
            // Starts at zero scale so it can grow in.
            p.transform.localScale = Vector3.zero;
            p.Add<Image>();
            p.Add<CanvasGroup>();
            p.Add<FadeAndDestroyObject>();
            p.Add<BoxCollider2D>(c => { c.size = new Vector2(300, 400); c.isTrigger = true; });
            // The common setup adds components only, no children, so the callback's first child is
            // child 0 (e.g. a spirit's SlimeParent).
            build(p);
        });

        /// <summary>A visitor, tagged with its name, who waits to be handed an order: spine art, a bubble, patience.</summary>
        static GameObject Waiting(string name, Action<GameObject, CustomerPatience> more) => Visitor(name, name, p =>
        {
            // The patience bar is built before the callback so the callback can take it, as the
            // potion junkie does; a null callback is skipped.
            Spine(p, "SkeletonGraphic (Customer)");
            CustomerPatience patience = Patience(Bubble(p));
            more?.Invoke(p, patience);
        });

        static void Spine(GameObject parent, string name) => Go(name, parent).Add<SkeletonGraphic>();

        /// <summary>The speech bubble "Order", hidden until the visitor has arrived; the offer goes in at child 1.</summary>
        static GameObject Bubble(GameObject visitor)
        {
            // The bubble starts at alpha 0.
            GameObject order = Panel("Order", visitor, false);
            order.GetComponent<CanvasGroup>().alpha = 0f;
            Panel("Bubble", order);
            return order;
        }

        /// <summary>"PatienceParent/Patience": the bar the spawner switches on once the bubble shows.</summary>
        static CustomerPatience Patience(GameObject order)
        {
            GameObject patience = Go("Patience", Go("PatienceParent", order));
            patience.Add<Image>();
            CustomerPatience c = patience.Add<CustomerPatience>();
            // Returned disabled so that nothing counts down before the bubble shows.
            c.enabled = false;
            return c;
        }

        /// <summary>"FortuneTellingMeterParent/FortuneTellingMeter", empty at first.</summary>
        static Image Meter(GameObject order)
        {
            Image meter = Go("FortuneTellingMeter", Go("FortuneTellingMeterParent", order)).Add<Image>();
            // An empty fill of 0 that the fortune reading raises.
            meter.fillAmount = 0f;
            return meter;
        }

        /// <summary>Three separate orb zones on the visitor, named T1-T3 at random by the visitor's Start.</summary>
        static List<GameObject> OrbZones(GameObject visitor, string tag)
        {
            var zones = new List<GameObject>();
            for (int i = 0; i < 3; i++)
            {
                // Centres at y 120, 0 and -120; each box is 80 high, so neighbouring zones leave a
                // 40-unit gap and never overlap.
                GameObject zone = Go("Zone" + (i + 1), visitor).At(0, 120 - 120 * i).Tagged(tag);
                zone.Add<BoxCollider2D>(c => { c.size = new Vector2(200, 80); c.isTrigger = true; });
                zones.Add(zone);
            }
            return zones;
        }

        /// <summary>Spots a hex target can appear on, under parent.</summary>
        static List<GameObject> HexSpots(GameObject parent)
        {
            var spots = new List<GameObject>();
            for (int i = 0; i < 3; i++)
                spots.Add(Go("HexTargetSpot" + (i + 1), parent).At(-60 + 60 * i, 100));
            return spots;
        }

        /// <summary>Slime pieces the void jar can take, under parent.</summary>
        static void SlimePieces(GameObject parent, bool vacuumable)
        {
            for (int i = 0; i < 3; i++)
            {
                // Centres at x -40, 0 and 40 with 40-wide boxes, so the three pieces sit edge to
                // edge.
                GameObject piece = Go("Slime" + (i + 1), parent).At(-40 + 40 * i, 0);
                // Unvacuumable pieces still get SlimePiece and a collider; only the "SlimePiece"
                // tag is withheld.
                if (vacuumable)
                    piece.Tagged("SlimePiece");
                piece.Add<Image>();
                piece.Add<CanvasGroup>();
                piece.Add<FadeAndDestroyObject>();
                piece.Add<SlimePiece>();
                piece.Add<BoxCollider2D>(c => { c.size = new Vector2(40, 40); c.isTrigger = true; });
            }
        }

        /// <summary>
        /// A cat stuck in slime: child 0 holds the slime left to clean. The hostile cat's slime can only be vacuumed once
        /// it is hexed: its first two layers then go, and the vacuumable layers (hidden until then) come first.
        /// </summary>
        static GameObject Cat(string name, bool hostile) => Visitor(name, "CatInSlime", p =>
        {
            // Child order: SlimeParent 0, TransparentSlimeParent 1, then for the hostile cat the
            // two vacuumable parents, then the cat art, the bubble and HexTargets.
            GameObject slime = Panel("SlimeParent", p);
            slime.Add<FadeAndDestroyObject>();
            // The hostile cat's first slime is untagged; its vacuumable pieces live in the hidden
            // layer below.
            SlimePieces(slime, !hostile);
            GameObject transparent = Panel("TransparentSlimeParent", p);
            transparent.Add<FadeAndDestroyObject>();
            // Stay null for the friendly cat, which leaves both vacuumable fields of CatInSlime
            // null.
            GameObject vacuumable = null, transparentVacuumable = null;
            if (hostile)
            {
                vacuumable = Panel("SlimeParentVacuumable", p, false);
                // Inactive and at alpha 0 until the hex reveals them.
                vacuumable.GetComponent<CanvasGroup>().alpha = 0f;
                SlimePieces(vacuumable, true);
                transparentVacuumable = Panel("TransparentSlimeParentVacuumable", p, false);
                transparentVacuumable.GetComponent<CanvasGroup>().alpha = 0f;
            }
            GameObject cat = Go("CatInSlime", p);
            Spine(cat, "SkeletonGraphic (Cat)");
            Bubble(p);
            p.Add<Customer>();
            p.Add<CatInSlime>(c =>
            {
                c.isHostileVariant = hostile;
                c.leaveDuration = 15;
                c.slimeParent = slime.transform;
                c.transparentSlimeParent = transparent.transform;
                c.slimeParentVacuumable = vacuumable != null ? vacuumable.transform : null;
                c.transparentSlimeParentVacuumable = transparentVacuumable != null ? transparentVacuumable.transform : null;
                c.catInSlime = cat.transform;
                // Uses the thief's hex target tag, so the wand treats these targets as it does the
                // thief's.
                c.hexTargetPrefab = HexTargetPrefab("HexTargetThief");
                // Unlike the spirit, the cat's spots sit under a "HexTargets" child.
                c.hexTargets = HexSpots(Go("HexTargets", p));
            });
        });

        /// <summary>
        /// A spirit in urns: child 0 holds its slime (the dark spirit's can be vacuumed once hexed), child 1 its art,
        /// child 2 the slime the hex also marks; the dark spirit's hex targets sit right under it.
        /// </summary>
        static GameObject SpiritVisitor(string name, bool dark) => Visitor(name, "Spirit", p =>
        {
            // Children in order: SlimeParent 0, SpiritArt 1, TransparentSlimeParent 2, then the
            // rep-change spawn point.
            GameObject slime = Go("SlimeParent", p);
            SlimePieces(slime, !dark);
            Spine(Go("SpiritArt", p), "SkeletonGraphic (Spirit)");
            GameObject transparent = Go("TransparentSlimeParent", p);
            Go("SpiritRepChangeIndicatorSpawnPoint", p);
            p.Add<Spirit>(sp =>
            {
                // The spirit field points at the visitor root itself.
                sp.spirit = p.transform;
                sp.slimeParent = slime.transform;
                sp.transparentSlimeParent = transparent.transform;
                sp.leaveDuration = 30;
                if (dark)
                {
                    sp.hexTargetPrefab = HexTargetPrefab("HexTargetThief");
                    // The dark spirit's spots are direct children of the visitor, added after its
                    // other children.
                    sp.hexTargets = HexSpots(p);
                }
            });
        });
    }
}
