using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>J07: customers at the counter, their orders, the chest and delivery.</summary>
public class CustomerTests : GameTest
{
    static GameManager M => GameManager.Instance;

    /// <summary>The visitors in the counter slots.</summary>
    static GameObject[] Visitors() => M.customerSpawner.customerSlots.Where(s => s.childCount > 0).Select(s => s.GetChild(0).gameObject).ToArray();

    /// <summary>Runs until a visitor of that prefab has arrived and shows its bubble.</summary>
    internal static GameObject Arrived(string prefab, float seconds = 30f)
    {
        GameObject found = null;
        Assert.True(Engine.RunUntil(() => (found = Visitors().FirstOrDefault(v => v.name == prefab + "(Clone)"
            && v.transform.Find("Order").GetComponent<CanvasGroup>().alpha == 1f)) != null, seconds), prefab + " never arrived");
        return found;
    }

    /// <summary>Accepts the next customer's offer and picks up the note it leaves: the new active order.</summary>
    static RecipeInfo TakeOrder()
    {
        GameObject customer = Arrived("Customer");
        Pointer.Click(customer.transform.Find("Order/Accept").gameObject);
        Engine.Run(0.6f);
        Pointer.Click(Object.FindObjectOfType<OrderNote>().gameObject);
        Engine.Run(0.6f);
        return M.activeOrders.Last().GetComponent<RecipeInfo>();
    }

    /// <summary>Opens the chest and returns the cards of the asked orders.</summary>
    static RecipeInfo[] OpenChest()
    {
        Pointer.Click(GameObject.Find("Chest"));
        Engine.Run(0.3f);
        return GameObject.Find("OrderSelectionPanel(Clone)/OrderSelectionPanel").GetComponentsInChildren<RecipeInfo>();
    }

    static void DragTo(Component card, GameObject visitor) => Pointer.Drag(card.gameObject, visitor.transform.position, 8);

    [Fact]
    public void AcceptedOfferBecomesAnActiveOrderWhenItsNoteIsPickedUp()
    {
        Host.Play.OpenShop();
        GameObject customer = Arrived("Customer");
        RecipeInfo offer = customer.transform.Find("Order").GetChild(1).GetComponent<RecipeInfo>();
        Assert.InRange(offer.daysLeft, 1, offer.recipe.MaxIngredientTier + 3);
        Assert.Equal(offer.goldOffered.ToString(), customer.GetComponent<Customer>().goldText.text);
        string portrait = customer.GetComponent<Image>().sprite.name;

        Pointer.Click(customer.transform.Find("Order/Accept").gameObject);
        Engine.Run(0.6f);
        Assert.True(customer == null);
        Assert.DoesNotContain(portrait, M.currentCustomerSpriteNames);
        Pointer.Click(Object.FindObjectOfType<OrderNote>().gameObject);
        Engine.Run(0.6f);

        RecipeInfo order = Assert.Single(M.activeOrders).GetComponent<RecipeInfo>();
        Assert.Equal((offer.id, offer.daysLeft, offer.goldOffered, portrait), (order.id, order.daysLeft, order.goldOffered, order.orderedBy));
        Assert.Equal(1, order.uniqueOrderId);
        Assert.Equal(2, TakeOrder().uniqueOrderId);
        Assert.Null(Object.FindObjectOfType<OrderNote>());
    }

    [Fact]
    public void RejectedCustomerLeavesWithoutAnOrder()
    {
        Host.Play.OpenShop();
        GameObject customer = Arrived("Customer");
        Pointer.Click(customer.transform.Find("Order/Reject").gameObject);
        Engine.Run(0.5f);
        Assert.True(customer == null);
        Assert.Empty(M.currentCustomerSprites);
        Assert.Null(Object.FindObjectOfType<OrderNote>());
        Assert.Empty(M.activeOrders);
    }

    [Fact]
    public void ReadyOrderDraggedOntoItsReturningCustomerPaysByStarsAndDaysLeft()
    {
        Host.Play.OpenShop();
        RecipeInfo order = TakeOrder();
        order.isReady = true;
        order.starRating = 5;
        GameObject customer = Arrived("ReturningCustomer", 120f);
        Assert.Equal(order.orderedBy, customer.GetComponent<Image>().sprite.name);
        int rep = M.reputationAmount, gold = M.goldAmount;

        RecipeInfo card = Assert.Single(OpenChest());
        Assert.Equal(order.uniqueOrderId, card.uniqueOrderId);
        DragTo(card, customer);
        Engine.Run(0.6f);

        // 5 stars +3, delivered before the deadline + the recipe's tier, patience bar over half full +1.
        Assert.Equal(rep + 3 + order.recipe.MaxIngredientTier + 1, M.reputationAmount);
        Assert.Empty(M.activeOrders);
        Assert.True(order == null && customer == null);
        Assert.Null(GameObject.Find("OrderSelectionPanel(Clone)"));
        CoinPile coins = Object.FindObjectOfType<CoinPile>();
        Assert.Equal((int)(order.goldOffered + order.goldOffered * order.daysLeft * 0.1), coins.amount);
        Pointer.Click(coins.gameObject);
        Pointer.Click(coins.gameObject);
        Assert.Equal(gold + coins.amount, M.goldAmount);
    }
}
