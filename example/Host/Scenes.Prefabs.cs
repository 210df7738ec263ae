/*
 * Builds the game scene's shared prefabs and hands each one to the GameManager, to GameRefs or to
 * the stain spawner, so other areas read them from there rather than building their own. Prefabs
 * calls each construction through Prefab with a lambda that adds the components and children.
 * IngredientCard, RecipeCard, InPlaceIndicator and Countdown give the repeated layouts one
 * definition. RecipeCard takes an optional extra step that runs last, so the order card and the
 * Orders area's dangerous experiment card add their parts to a complete recipe card.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Spine.Unity;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>The game scene's prefabs that several areas share: cards, customers, indicators, panels.</summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Order cards are recipe cards plus an OrderNote. The three in-place indicators differ
        /// only by name. The stain prefab goes to the stain spawner rather than to a GameManager
        /// field.
        /// </summary>
        static void Prefabs(GameRefs g)
        {
            GameManager m = g.Manager;
            m.ingredientPrefab = IngredientCard("Ingredient");
            m.recipePrefab = RecipeCard("Recipe");
            m.orderPrefab = RecipeCard("Order", o => o.Add<OrderNote>());
            g.RecipeSelectionPanel = Prefab("RecipeSelectionPanel", p =>
            {
                p.Add<CanvasGroup>();
                // The ScrollRect sits on the Scroll child, and its viewport and content are
                // children of that Scroll child. The content transform is given to both the
                // ScrollRect and RecipeSelectionPanel, so cards put under it also move with the
                // scroll.
                GameObject panel = Panel("RecipeSelectionPanel", p);
                GameObject scroll = Go("Scroll", panel);
                ScrollRect rect = scroll.Add<ScrollRect>();
                rect.viewport = (RectTransform)Go("Viewport", scroll).transform;
                rect.content = (RectTransform)Go("RecipeSelectionPanelContent", rect.viewport).transform;
                panel.Add<RecipeSelectionPanel>(r => r.content = rect.content).Set("scrollRect", rect);
                // The close button's persistent listener calls ClosePanel on this CloseButton,
                // which sits on the inner panel rather than on the prefab root.
                CloseButton close = panel.Add<CloseButton>();
                Button("CloseButton", panel, close, nameof(CloseButton.ClosePanel));
            });
            m.goldAmountChangeIndicatorPrefab = Prefab("GoldAmountChangeIndicator", p =>
            {
                p.Add<TextMeshProUGUI>();
                p.Add<CanvasGroup>();
                p.Add<FadeAndDestroyObject>();
            });
            // This is the same build as the gold indicator, plus ReputationAmountChangeIndicator.
            m.reputationAmountChangeIndicatorPrefab = Prefab("ReputationAmountChangeIndicator", p =>
            {
                p.Add<TextMeshProUGUI>();
                p.Add<CanvasGroup>();
                p.Add<FadeAndDestroyObject>();
                p.Add<ReputationAmountChangeIndicator>();
            });
            m.repChangeIndicatorInPlacePrefab = InPlaceIndicator("RepChangeIndicatorInPlace");
            m.goldChangeIndicatorInPlacePrefab = InPlaceIndicator("GoldChangeIndicatorInPlace");
            m.familiarityLevelChangeIndicatorInPlacePrefab = InPlaceIndicator("FamiliarityLevelChangeIndicatorInPlace");
            m.lockedInDemoIndicatorPrefab = Prefab("LockedInDemoIndicator", p =>
            {
                p.Add<TextMeshProUGUI>();
                p.Add<CanvasGroup>();
                p.Add<FadeAndDestroyObject>();
            });
            m.autoSaveIndicatorPrefab = Prefab("AutosaveIndicator", p =>
            {
                p.Add<CanvasGroup>();
                p.Add<AutosaveIndicator>();
            });
            m.coinPilePrefab = Prefab("CoinPile", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>();
                p.Add<CoinPile>();
                p.Add<FadeAndDestroyObject>();
            });

            m.shopUpgradePrefab = Prefab("ShopUpgrade", p =>
            {
                p.Tagged("ShopUpgrade");
                // The spine art starts inactive, and the upgrade's root Image is its visible
                // picture.
                Go("SkeletonGraphic", p, false).Add<SkeletonGraphic>();
                p.Add<Image>();
                p.Add<CanvasGroup>();
                p.Add<ReactToPointer>();
                p.Add<ShopUpgradeInfo>(u =>
                {
                    // This reads the Image added to the root just above, not an Image on a child.
                    u.upgradeImage = p.GetComponent<Image>();
                    u.availabilityIndicator = Panel("AvailabilityIndicator", p);
                    // The two countdowns are built the same way: each is a hidden indicator with a
                    // CooldownTimer image as child 0.
                    u.cooldownIndicator = Countdown("CooldownIndicator", p);
                    u.effectCountdownIndicator = Countdown("EffectCountdownIndicator", p);
                });
            });
            g.Manager.stainSpawner.Set("stainPrefab", Prefab("Stain", p =>
            {
                p.Tagged("Stain");
                p.Add<Image>();
                // The stain starts fully transparent. It has three sprite variations and a trigger
                // circle of radius 40 that other colliders can detect.
                p.Add<CanvasGroup>().alpha = 0f;
                p.Add<Stain>(st => st.stainVariations = new List<Sprite> { Art("stain1"), Art("stain2"), Art("stain3") });
                p.Add<FadeAndDestroyObject>();
                p.Add<CircleCollider2D>(c => { c.isTrigger = true; c.radius = 40f; });
            }));
            m.stainSparkleFXPrefab = Prefab("StainSparkleFX", p => p.Add<CanvasGroup>());
        }

        /// <summary>A hidden radial countdown: the indicator with its CooldownTimer image as child 0.</summary>
        static GameObject Countdown(string name, GameObject parent)
        {
            // The indicator starts inactive, and Timer is its only child, so it is child 0.
            GameObject indicator = Panel(name, parent, false);
            GameObject timer = Go("Timer", indicator);
            timer.Add<Image>();
            timer.Add<CooldownTimer>();
            return indicator;
        }

        /// <summary>An ingredient card: image, amount label, tooltip, price and discount labels.</summary>
        static GameObject IngredientCard(string name) => Prefab(name, p =>
        {
            p.Add<Image>();
            p.Add<CanvasGroup>();
            p.Add<ReactToPointer>();
            p.Add<ScrollItemDragForwarder>().enabled = false;
            // The price and discount labels start hidden, and each holds its own text child.
            p.Add<IngredientInfo>(i =>
            {
                i.ingredientImage = Go("IngredientImage", p).Add<Image>();
                i.ingredientAmountText = Text("IngredientAmount", p);
                i.priceLabel = Panel("PriceLabel", p, false);
                Text("PriceText", i.priceLabel);
                i.discountLabel = Panel("DiscountLabel", p, false);
                Text("DiscountText", i.discountLabel);
            });
            // The inventory's tabs hide cards out of the layout and let a drag on a card scroll the list.
            p.Add<LayoutElement>();
            p.Add<ScrollItemDragForwarder>().enabled = false;
        });

        /// <summary>A recipe or order card: recipe and item images, the expired and open-order markers, layout, tooltip.</summary>
        static GameObject RecipeCard(string name, Action<GameObject> more = null) => Prefab(name, p =>
        {
            // The optional extra step runs after every base part, so it can read or tag a complete
            // card. A null step leaves a plain recipe card.
            p.Add<Image>();
            p.Add<CanvasGroup>();
            p.Add<ReactToPointer>();
            p.Add<RecipeInfo>(r =>
            {
                r.recipeImage = Go("RecipeImage", p).Add<Image>();
                r.itemImage = Go("ItemImage", p).Add<Image>();
            });
            // Both markers start hidden.
            Panel("ExpiredIndicator", p, false);
            Panel("OrderIndicator", p, false);
            p.Add<LayoutElement>();
            p.Add<ScrollItemDragForwarder>().enabled = false;
            more?.Invoke(p);
        });

        /// <summary>A "+ N" / "- N" popup whose first child holds the text.</summary>
        static GameObject InPlaceIndicator(string name) => Prefab(name, p =>
        {
            // Text is the only child, so it is also the first child.
            p.Add<CanvasGroup>();
            p.Add<FadeAndDestroyObject>();
            Text("Text", p);
        });
    }
}
