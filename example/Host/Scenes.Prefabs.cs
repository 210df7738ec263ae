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
        static void Prefabs(GameRefs g)
        {
            GameManager m = g.Manager;
            m.ingredientPrefab = IngredientCard("Ingredient");
            m.recipePrefab = RecipeCard("Recipe");
            m.orderPrefab = RecipeCard("Order", o => o.Add<OrderNote>());
            g.RecipeSelectionPanel = Prefab("RecipeSelectionPanel", p =>
            {
                p.Add<CanvasGroup>();
                GameObject panel = Panel("RecipeSelectionPanel", p);
                GameObject scroll = Go("Scroll", panel);
                ScrollRect rect = scroll.Add<ScrollRect>();
                rect.viewport = (RectTransform)Go("Viewport", scroll).transform;
                rect.content = (RectTransform)Go("RecipeSelectionPanelContent", rect.viewport).transform;
                panel.Add<RecipeSelectionPanel>(r => r.content = rect.content).Set("scrollRect", rect);
                CloseButton close = panel.Add<CloseButton>();
                Button("CloseButton", panel, close, nameof(CloseButton.ClosePanel));
            });
            m.goldAmountChangeIndicatorPrefab = Prefab("GoldAmountChangeIndicator", p =>
            {
                p.Add<TextMeshProUGUI>();
                p.Add<CanvasGroup>();
                p.Add<FadeAndDestroyObject>();
            });
            m.reputationAmountChangeIndicatorPrefab = Prefab("ReputationAmountChangeIndicator", p =>
            {
                p.Add<TextMeshProUGUI>();
                p.Add<CanvasGroup>();
                p.Add<FadeAndDestroyObject>();
            });
            m.repChangeIndicatorInPlacePrefab = InPlaceIndicator("RepChangeIndicatorInPlace");
            m.goldChangeIndicatorInPlacePrefab = InPlaceIndicator("GoldChangeIndicatorInPlace");
            m.familiarityLevelChangeIndicatorInPlacePrefab = InPlaceIndicator("FamiliarityLevelChangeIndicatorInPlace");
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
                Go("SkeletonGraphic", p, false).Add<SkeletonGraphic>();
                p.Add<Image>();
                p.Add<CanvasGroup>();
                p.Add<ReactToPointer>();
                p.Add<ShopUpgradeInfo>(u =>
                {
                    u.upgradeImage = p.GetComponent<Image>();
                    u.availabilityIndicator = Panel("AvailabilityIndicator", p);
                    u.cooldownIndicator = Countdown("CooldownIndicator", p);
                    u.effectCountdownIndicator = Countdown("EffectCountdownIndicator", p);
                });
            });
            g.Manager.stainSpawner.Set("stainPrefab", Prefab("Stain", p =>
            {
                p.Tagged("Stain");
                p.Add<Image>();
                p.Add<CanvasGroup>().alpha = 0f;
                p.Add<Stain>(st => st.stainVariations = new List<Sprite> { Art("stain1"), Art("stain2"), Art("stain3") });
                p.Add<FadeAndDestroyObject>();
                p.Add<CircleCollider2D>().isTrigger = true;
            }));
            m.stainSparkleFXPrefab = Prefab("StainSparkleFX", p => p.Add<CanvasGroup>());

            CustomerSpawner s = g.Spawner;
            s.customerPrefab = Customer("Customer", c => c.Add<Customer>(k => { k.dayText = Text("DayText", c); k.goldText = Text("GoldText", c); }));
            s.Set("returningCustomerPrefab", Customer("ReturningCustomer", c => c.Tagged("ReturningCustomer").Add<Customer>()));
            s.thiefPrefab = Customer("Thief", c => c.Tagged("Thief").Add<Thief>());
            s.fortuneTellingCustomerPrefab = Customer("FortuneTellingCustomer", c => c.Tagged("FortuneTellingCustomer").Add<FortuneCustomer>());
            s.sleepingGuyPrefab = Customer("SleepingGuy", c => c.Tagged("SleepingSheep").Add<SleepingGuy>());
            s.Set("sleepingGuyDreamingVariantPrefab", Customer("SleepingGuyDreaming", c => c.Tagged("DreamingSheep").Add<SleepingGuy>()));
            s.merchantPrefab = Customer("Merchant", c => c.Tagged("Merchant").Add<Merchant>());
            s.catInSlimePrefab = Customer("CatInSlime", c => c.Tagged("CatInSlime").Add<CatInSlime>());
            s.Set("catInSlimeHostileVariantPrefab", Customer("CatInSlimeHostile", c => c.Tagged("CatInSlime").Add<CatInSlime>(k => k.isHostileVariant = true)));
            s.meanSpiritPrefab = Customer("MeanSpirit", c => c.Tagged("Spirit").Add<Spirit>());
            s.darkSpiritPrefab = Customer("DarkSpirit", c => c.Tagged("Spirit").Add<Spirit>());
            s.timeSpiritPrefab = Customer("TimeSpirit", c => c.Tagged("Spirit").Add<Spirit>());
            s.chainSpiritPrefab = Customer("ChainSpirit", c => c.Tagged("Spirit").Add<Spirit>());
            s.Set("potionJunkiePrefab", Customer("PotionJunkie", c => c.Tagged("PotionJunkie").Add<PotionJunkie>()));
            s.Set("shadyCustomerPrefab", Customer("ShadyCustomer", c => c.Tagged("ShadyCustomer").Add<Customer>()));
            s.Set("inspectorPrefab", Customer("Inspector", c => c.Tagged("Inspector").Add<Customer>()));
        }

        /// <summary>A hidden radial countdown: the indicator with its CooldownTimer image as child 0.</summary>
        static GameObject Countdown(string name, GameObject parent)
        {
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
            p.Add<IngredientInfo>(i =>
            {
                i.ingredientImage = Go("IngredientImage", p).Add<Image>();
                i.ingredientAmountText = Text("IngredientAmount", p);
                i.priceLabel = Panel("PriceLabel", p, false);
                Text("PriceText", i.priceLabel);
                i.discountLabel = Panel("DiscountLabel", p, false);
                Text("DiscountText", i.discountLabel);
            });
        });

        /// <summary>A recipe or order card: recipe and item images, the expired marker, tooltip.</summary>
        static GameObject RecipeCard(string name, Action<GameObject> more = null) => Prefab(name, p =>
        {
            p.Add<Image>();
            p.Add<CanvasGroup>();
            p.Add<ReactToPointer>();
            p.Add<RecipeInfo>(r =>
            {
                r.recipeImage = Go("RecipeImage", p).Add<Image>();
                r.itemImage = Go("ItemImage", p).Add<Image>();
            });
            Panel("ExpiredIndicator", p, false);
            p.Add<ScrollItemDragForwarder>().enabled = false;
            more?.Invoke(p);
        });

        /// <summary>A "+ N" / "- N" popup whose first child holds the text.</summary>
        static GameObject InPlaceIndicator(string name) => Prefab(name, p =>
        {
            p.Add<CanvasGroup>();
            p.Add<FadeAndDestroyObject>();
            Text("Text", p);
        });

        /// <summary>
        /// A visitor at the counter: its portrait (Image), spine art, and the speech bubble "Order" (hidden until the
        /// visitor has arrived) with the reject and accept buttons and the patience bar.
        /// </summary>
        static GameObject Customer(string name, Action<GameObject> more) => Prefab(name, p =>
        {
            p.transform.localScale = Vector3.zero;
            p.Add<Image>();
            p.Add<CanvasGroup>();
            p.Add<FadeAndDestroyObject>();
            Go("SkeletonGraphic (Customer)", p).Add<SkeletonGraphic>();
            GameObject order = Panel("Order", p, false);
            order.GetComponent<CanvasGroup>().alpha = 0f;
            Panel("Bubble", order);
            more?.Invoke(p);
            MonoBehaviour visitor = p.GetComponents<MonoBehaviour>()[^1];
            Button("Reject", order, visitor, "RejectOffer");
            Button("Accept", order, visitor, "AcceptOrder");
            GameObject patienceParent = Go("PatienceParent", order);
            GameObject patience = Go("Patience", patienceParent);
            patience.Add<Image>();
            patience.Add<CustomerPatience>().enabled = false;
        });
    }
}
