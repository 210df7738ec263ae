using System.Collections.Generic;
using Spine.Unity;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// Orders (J07): the order chest and the panel of asked orders, the order dragged to a customer, the orders
    /// drawer's tabs, the rating widget and the messages about customers and reputation.
    /// </summary>
    public static partial class Scenes
    {
        static partial void Orders(GameRefs g)
        {
            GameManager m = g.Manager;
            Transform shop = g.Shop.transform;

            // The chest opens the panel of the orders asked for at the counter; a card dragged from it is a DraggableOrder.
            GameObject panel = Prefab("OrderSelectionPanel", p =>
            {
                p.At(0, -350);
                p.Add<Image>();
                p.Add<CanvasGroup>();
                OrderSelectionPanel list = Go("OrderSelectionPanel", p).Add<OrderSelectionPanel>();
                Button("CloseButton", p, list, nameof(OrderSelectionPanel.CloseOrderSelectionPanel));
            });
            GameObject chest = Go("Chest", shop).At(0, -450);
            Spine(chest, "SkeletonGraphic (Chest)");
            chest.Add<Image>();
            chest.Add<ReactToPointer>();
            chest.Add<OrderChest>(c => c.Set("orderSelectionPanelPrefab", panel));
            Go("ChestArrowSpawnPoint", shop);

            m.draggableOrderPrefab = Prefab("DraggableOrder", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>();
                p.Add<ReactToPointer>();
                p.Add<RecipeInfo>(r =>
                {
                    r.recipeImage = Go("RecipeImage", p).Add<Image>();
                    r.itemImage = Go("ItemImage", p).Add<Image>();
                });
                p.Add<Rigidbody2D>().gravityScale = 0f;
                p.Add<BoxCollider2D>(c => { c.size = new Vector2(50, 50); c.isTrigger = true; });
                p.Add<DraggableOrder>();
            });
            // A failed brew's order card: recipe id 0, tagged so the shady customer and the inspector ask for it.
            m.dangerousExperimentPrefab = RecipeCard("DangerousExperiment", p =>
            {
                p.Tagged("Dangerous Experiment");
                p.Add<DangerousExperiment>();
            });

            // The orders drawer scrolls its content (child 0 of the viewport) and filters it by two tabs.
            Transform drawer = m.ordersContent.parent;
            ScrollRect scroll = Go("OrdersScrollView", drawer).Add<ScrollRect>();
            scroll.viewport = (RectTransform)Go("Viewport", scroll.gameObject).transform;
            m.ordersContent.SetParent(scroll.viewport, false);
            scroll.content = (RectTransform)m.ordersContent;
            OrderCategorizer tabs = drawer.gameObject.Add<OrderCategorizer>(o =>
            {
                o.scrollView = scroll;
                o.currentTab = "ORDER";
            });
            tabs.orderButton = Tab("OrdersTab", drawer, tabs, "ORDER");
            tabs.deliverablesButton = Tab("DeliverablesTab", drawer, tabs, "DELIVERABLE");

            m.starRatingPrefab = Prefab("StarRating", p =>
            {
                p.Add<CanvasGroup>();
                Stars(p);
            });
            m.newCustomersNotificationPrefab = Prefab("NewCustomersNotification", p =>
            {
                p.Add<CanvasGroup>();
                Text("Text", p);
                Go("Icon", p).Add<Image>();
                p.Add<NewCustomerNotification>();
            });
            Go("ReputationLostMessageSpawnPoint", g.Canvas);
            m.repLowMessage = Message("RepLowMessage");
            m.potionJunkieMessage = Message("PotionJunkieMessage");
            m.shadyCustomerMessagePrefab = Message("ShadyCustomerMessage");
            m.inspectorMessagePrefab = Message("InspectorMessage");
            m.returningCustomerMessagePrefab = Message("ReturningCustomerMessage");
        }

        /// <summary>An orders drawer tab: picks its tab, then filters the orders.</summary>
        static Button Tab(string name, Transform drawer, OrderCategorizer tabs, string tab)
        {
            Button b = Button(name, drawer);
            b.onClick.AddPersistentListener(tabs, nameof(OrderCategorizer.SetCurrentTab), tab);
            b.onClick.AddPersistentListener(tabs, nameof(OrderCategorizer.FilterByType));
            return b;
        }

        /// <summary>A rating widget on go: five stars filled by the rating, and its figure.</summary>
        public static StarRating Stars(GameObject go)
        {
            StarRating rating = go.Add<StarRating>(r => r.ratingText = Text("RatingText", go));
            var stars = rating.Get<List<Image>>("stars");
            for (int i = 1; i <= 5; i++)
                stars.Add(Go("Star" + i, go).Add<Image>());
            return rating;
        }

        /// <summary>A dialogue the familiar speaks; it can be closed once its skip timer has run.</summary>
        static GameObject Message(string name) => Prefab(name, p =>
        {
            p.Add<Image>();
            p.Add<CanvasGroup>();
            GameObject familiar = Go("Familiar", p);
            Go("SkeletonGraphic (Familiar)", familiar).Add<SkeletonGraphic>();
            RepLowMessage message = p.Add<RepLowMessage>(r =>
            {
                r.timerImage = Go("Timer", p).Add<Image>();
                r.familiar = familiar;
                r.nameText = Text("Name", p);
            });
            Button("Continue", p, message, nameof(RepLowMessage.FadeAndDestroyObject));
        });
    }
}
