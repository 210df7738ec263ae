using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>What the crafting station's tests share: an order taken from a customer, the trip to the station, the order picker.</summary>
public abstract class StationTest : GameTest
{
    protected GameManager M => GameManager.Instance;

    /// <summary>Opens the shop and takes a customer's order for the recipe: the offer is shown, Accept, then the order note.</summary>
    protected RecipeInfo TakeOrder(int recipeId)
    {
        if (GameManager.Instance == null)
            Host.Play.OpenShop();
        Transform slot = null;
        Assert.True(Engine.RunUntil(() => (slot = M.customerSpawner.customerSlots.FirstOrDefault(s => s.childCount > 0 && s.GetChild(0).Find("Order").childCount > 4)) != null, 30f));
        Transform customer = slot.GetChild(0);
        Engine.Step();
        // This customer asks for the recipe (the spawner picks an offer at random).
        RecipeInfo offer = customer.Find("Order").GetChild(1).GetComponent<RecipeInfo>();
        offer.recipe = M.recipes.GetRecipeById(recipeId);
        offer.FillRecipeInfo();
        Pointer.Click(customer.Find("Order/Accept").gameObject);
        OrderNote note = null;
        Assert.True(Engine.RunUntil(() => (note = Object.FindObjectOfType<OrderNote>()) != null, 2f));
        Pointer.Click(note.gameObject);
        Engine.Run(1f);
        return M.activeOrders.Last().GetComponent<RecipeInfo>();
    }

    /// <summary>After closing time (ShopTimer stops the spawners then), to the crafting station.</summary>
    protected void GoToStation()
    {
        M.DisableSpawners();
        Host.Play.GoTo(M.craftingStationParent);
    }

    /// <summary>Clicks the tool, then the order in the picker it opens.</summary>
    protected void PickOrder(string tool, int uniqueOrderId)
    {
        Pointer.Click(GameObject.Find(tool));
        Engine.Run(0.5f);
        RecipeInfo card = GameObject.Find("RecipeSelectionPanelContent").GetComponentsInChildren<RecipeInfo>().First(r => r.uniqueOrderId == uniqueOrderId);
        Pointer.Click(card.gameObject);
    }

    protected int Amount(int ingredientId) => M.ingredientsInInventory.Select(i => i.GetComponent<IngredientInfo>()).FirstOrDefault(i => i.id == ingredientId)?.ingredientAmount ?? 0;

    protected StarRating Stars => GameObject.Find("StarRating(Clone)").GetComponent<StarRating>();

    /// <summary>Drags an ingredient card out of the open picker onto a point.</summary>
    protected void DragIngredient(string name, Vector2 to)
    {
        IngredientInfo card = Object.FindObjectsOfType<IngredientInfo>().First(i => i.ingredientName == name && i.transform.parent.name.StartsWith("IngredientSelectionPanel"));
        Pointer.Drag(card.gameObject, to, 20);
    }
}

/// <summary>J10: enchanting a customer's item at the magic circle.</summary>
public class EnchantingTests : StationTest
{
    [Fact]
    public void CharmOrderIsEnchantedAtTheMagicCircle()
    {
        RecipeInfo order = TakeOrder(4012);
        GoToStation();
        PickOrder("Magic Circle", order.uniqueOrderId);
        Assert.True(Engine.RunUntil(() => GameObject.Find("Enchantment Minigame(Clone)") != null, 2f));
        Engine.Run(0.5f);
        var manager = GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>();

        // SULFUR and IMP FUR onto two incense burners; the customer item appears.
        Pointer.Click(GameObject.Find("MineralsBox"));
        Engine.Run(0.5f);
        DragIngredient("SULFUR", GameObject.Find("IncenseBurner1").transform.position);
        Engine.Run(0.6f);
        Pointer.Click(GameObject.Find("OdditiesBox"));
        Engine.Run(0.5f);
        DragIngredient("IMP FUR", GameObject.Find("IncenseBurner2").transform.position);
        Engine.Run(0.6f);
        GameObject item = Object.FindObjectOfType<CustomerItemInfo>().gameObject;
        Pointer.Drag(item, GameObject.Find("MagicCircleSnapTarget").transform.position, 20);
        Assert.True(Engine.RunUntil(() => GameObject.Find("PathTracer(Clone)") != null, 2f));
        Engine.Run(0.5f);
        Pointer.Click(GameObject.Find("CharmIdol"));
        GameObject tracer = GameObject.Find("PathTracer(Clone)");
        Pointer.Drag(tracer, GameObject.FindWithTag("PathEnd").transform.position, 30);
        Assert.True(Engine.RunUntil(() => order.isReady, 2f));
        Engine.Run(1.5f);

        Assert.Equal(5f, order.starRating);
        Assert.Equal(1, M.numOfCustomerItemsEnchanted);
        Assert.Contains(order.gameObject, M.ordersCraftedToday);
        Assert.Null(GameObject.Find("MinigamePanel(Clone)"));
        Assert.Equal(1, Amount(2013));
        Assert.Equal(0, Amount(2022));
        Assert.Empty(M.ingredientsBuffer);
    }
}
