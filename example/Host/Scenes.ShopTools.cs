using System.Collections.Generic;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>The shop's tools: the rag, the pet food jar, the insta-hexanator and the familiar's skin choice; the thief's hex targets.</summary>
    public static partial class Scenes
    {
        static readonly string[] FamiliarSkins = { "black", "calico", "orange", "tekir", "white" };

        static partial void ShopTools(GameRefs g)
        {
            GameManager m = g.Manager;
            Transform shop = g.Shop.transform;

            // The rag hangs on the wall under "RAG"; held, it wipes the stains it touches.
            GameObject rag = Panel("Rag", Go("RAG", shop).At(750, 300)).Sized(70, 179);
            rag.Add<BoxCollider2D>(c => { c.isTrigger = true; c.size = new Vector2(70f, 179f); });
            rag.Add<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            rag.Add<HoverAnimation>();
            rag.Add<ShopUpgradeInfo>(u => { u.upgradeImage = rag.GetComponent<Image>(); u.upgradeSprites = new List<Sprite> { Art("Enchanted Rag") }; });
            rag.Add<Rag>(r => r.Set("ragInHandSprite", Art("rag_in_hand")).Set("ragOnWallSprite", Art("rag_on_wall"))
                .Set("enchantedRagInHandSprite", Art("enchanted_rag_in_hand")).Set("enchantedRagOnWallSprite", Art("enchanted_rag_on_wall")));

            // The jar under "JAR" hands a piece of food to the drag that starts on it.
            GameObject jar = Panel("Jar", Go("JAR", shop).At(-750, 300));
            jar.Add<HoverAnimation>();
            jar.Add<ShopUpgradeInfo>(u => { u.upgradeImage = jar.GetComponent<Image>(); u.upgradeSprites = new List<Sprite> { Art("Delicious Food") }; });
            jar.Add<Jar>(j => j.Set("petFoodPrefab", Prefab("PetFood", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>();
                p.Add<FadeAndDestroyObject>();
                p.Add<Rigidbody2D>().gravityScale = 0f;
                p.Add<CircleCollider2D>(c => { c.isTrigger = true; c.radius = 20f; });
                p.Add<PetFood>(f => { f.kibble = Art("kibble"); f.deliciousKibble = Art("delicious_kibble"); });
            })));

            GameObject hexanator = Panel("InstaHexanator", shop).At(0, 400);
            hexanator.Add<InstaHexanator>(i =>
            {
                i.availabilityIndicator = Panel("AvailabilityIndicator", hexanator);
                i.cooldownIndicator = Countdown("CooldownIndicator", hexanator);
            });

        }

        /// <summary>The familiar's skeleton: its cat animations and the five skins.</summary>
        static SkeletonDataAsset FamiliarSkeleton()
        {
            SkeletonDataAsset asset = Skeleton("Familiar", "cat-sleep-idle", "cat-wake-up", "cat-idle", "cat-sleep-petting", "cat-wake-petting",
                "cat-hungry", "cat-eating", "cat-idle-sleepy-eyes", "cat-sleeping");
            asset.skinNames.AddRange(FamiliarSkins);
            return asset;
        }

        /// <summary>
        /// The thief's hexing parts: the spot for its gold popups, a trigger the wand points at, and three hex target
        /// spots under "HexTargets" (a target sits three levels below the thief) with the target prefab.
        /// </summary>
        static void ThiefHexing(Thief thief)
        {
            GameObject p = thief.gameObject;
            thief.leaveDuration = 30;
            Go("ThiefGoldChangeIndicatorSpawnPoint", p).At(0, 160);
            p.Add<BoxCollider2D>().size = new Vector2(200f, 300f);
            GameObject spots = Go("HexTargets", p);
            foreach (Vector2 at in new[] { new Vector2(-70f, 80f), new Vector2(70f, 80f), new Vector2(0f, -80f) })
                thief.hexTargets.Add(Go("HexTargetSpot", spots).At(at.x, at.y));
            thief.hexTargetPrefab = HexTargetPrefab("HexTargetThief");
        }

        /// <summary>A hex target with its tag (HexTargetThief: the wand held on it brings up a rune circle): its collider wakes after the intro spin; the rune circle shrinks over duration.</summary>
        static GameObject HexTargetPrefab(string tag) => Prefab("HexTarget", p =>
        {
            p.Tagged(tag);
            p.Add<Image>();
            p.Add<CanvasGroup>();
            p.Add<CircleCollider2D>(c => { c.isTrigger = true; c.radius = 30f; }).enabled = false;
            p.Add<HexTarget>(h =>
            {
                h.duration = 2f;
                h.successSprite = Art("hex_target_success");
                h.runeCirclePrefab = Prefab("RuneCircle", r =>
                {
                    r.Add<Image>();
                    r.Add<CanvasGroup>().alpha = 0f;
                });
                h.sparkPrefab = Prefab("HexSpark", s => s.Add<CanvasGroup>());
                h.sparkPrefabVariant = Prefab("HexSparkVariant", s => s.Add<CanvasGroup>());
            });
        });
    }
}
