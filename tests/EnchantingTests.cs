using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using static Host.Build;

/// <summary>What the crafting station's tests share: an order taken from a customer, the trip to the station, the order picker.</summary>
public abstract class CraftTest : GameTest
{
    /// <summary>Opens the shop and takes a customer's order for the recipe: the offer is shown, Accept, then the order note.</summary>
    protected RecipeInfo TakeOrder(int recipeId)
    {
        if (GameManager.Instance == null)
            Host.Play.OpenShop();
        RecipeInfo offer = null;
        Assert.True(Engine.RunUntil(() => (offer = M.customerSpawner.customerSlots.Where(s => s.childCount > 0 && s.GetChild(0).GetComponent<Customer>() != null)
            .Select(s => s.GetChild(0).Find("Order").GetComponentInChildren<RecipeInfo>()).FirstOrDefault(r => r != null)) != null, 30f));
        Transform customer = offer.transform.parent.parent;
        Engine.Step();
        // This customer asks for the recipe (the spawner picks an offer at random).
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
    protected static void DragIngredient(string name, Vector2 to)
    {
        IngredientInfo card = Object.FindObjectsOfType<IngredientInfo>().First(i => i.ingredientName == name && i.transform.parent.name.StartsWith("IngredientSelectionPanel"));
        Pointer.Drag(card.gameObject, to, 20);
    }
}

/// <summary>J10: enchanting a customer's item at the magic circle.</summary>
public class EnchantingTests : CraftTest
{
    EnchantmentMinigameManager OpenMinigame(RecipeInfo order)
    {
        GoToStation();
        PickOrder("Magic Circle", order.uniqueOrderId);
        Assert.True(Engine.RunUntil(() => GameObject.Find("Enchantment Minigame(Clone)") != null, 2f));
        Engine.Run(0.5f);
        return GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>();
    }

    /// <summary>Opens the box's picker and drops the ingredient on the incense burner.</summary>
    void Burn(string box, string ingredient, int burner)
    {
        Pointer.Click(GameObject.Find(box));
        Engine.Run(0.5f);
        DragIngredient(ingredient, GameObject.Find("IncenseBurner" + burner).transform.position);
        Engine.Run(0.6f);
    }

    /// <summary>The customer item onto the magic circle, until the rune's tracer is there.</summary>
    GameObject PlaceItem()
    {
        Pointer.Drag(Object.FindObjectOfType<CustomerItemInfo>().gameObject, GameObject.Find("MagicCircleSnapTarget").transform.position, 20);
        Assert.True(Engine.RunUntil(() => GameObject.Find("PathTracer(Clone)") != null, 2f));
        Engine.Run(0.5f);
        return GameObject.Find("PathTracer(Clone)");
    }

    static void Trace(GameObject tracer) => Pointer.Drag(tracer, GameObject.FindWithTag("PathEnd").transform.position, 30);

    [Fact]
    public void CharmOrderIsEnchantedAtTheMagicCircle()
    {
        RecipeInfo order = TakeOrder(4012);
        // 100602: +5 gold for a charm; 100502: one of its ingredients back at 5 stars.
        UnlockablesManager.Instance.unlockedUnlockables.AddRange(new[] { 100602, 100502 });
        OpenMinigame(order);
        Assert.Equal("rune2", GameObject.Find("RuneGlyph").GetComponent<UnityEngine.UI.Image>().sprite.name);

        Burn("MineralsBox", "SULFUR", 1);
        Burn("OdditiesBox", "IMP FUR", 2);
        GameObject tracer = PlaceItem();
        Assert.Equal("MagicCircleSnapTarget", Object.FindObjectOfType<CustomerItemInfo>().transform.parent.name);
        Pointer.Click(GameObject.Find("CharmIdol"));
        Assert.True(GameObject.Find("CharmIdol").transform.GetChild(0).gameObject.activeSelf);
        Assert.False(GameObject.Find("CurseIdol").transform.GetChild(0).gameObject.activeSelf);
        int gold = M.goldAmount;
        Trace(tracer);
        Assert.True(Engine.RunUntil(() => order.isReady, 2f));
        Engine.Run(1.5f);

        Assert.Equal(5f, order.starRating);
        Assert.Equal(1, M.numOfCustomerItemsEnchanted);
        Assert.Contains(order.gameObject, M.ordersCraftedToday);
        Assert.Null(GameObject.Find("MinigamePanel(Clone)"));
        Assert.Equal(2, Amount(2013) + Amount(2022));
        Assert.Equal(gold + 5, M.goldAmount);
        Assert.Empty(M.ingredientsBuffer);
    }

    [Fact]
    public void WrongIngredientWrongIdolAndStrayTracingCostStars()
    {
        RecipeInfo order = TakeOrder(4012);
        OpenMinigame(order);
        // SULFUR and ROSE for SULFUR and IMP FUR: one error, -1.
        Burn("MineralsBox", "SULFUR", 1);
        Burn("PlantsBox", "ROSE", 2);
        // Released off the circle, the item goes back to its spawn point.
        GameObject item = Object.FindObjectOfType<CustomerItemInfo>().gameObject;
        Pointer.Drag(item, new Vector2(-450, 100), 10);
        Engine.Run(0.5f);
        Assert.Equal("CustomerItemSpawnPoint", item.transform.parent.name);
        Assert.Equal(5f, Stars.rating);
        GameObject tracer = PlaceItem();
        Assert.Equal(4f, Stars.rating);

        // Off the path: -0.5, and the tracer starts over.
        Vector3 start = tracer.transform.position;
        Pointer.Drag(tracer, start + new Vector3(0, 120), 12);
        Engine.Run(0.6f);
        Assert.Equal(3.5f, Stars.rating);
        Assert.Equal(start, tracer.transform.position);
        Assert.True(tracer.activeSelf);

        // The curse idol for a charm: -1.
        Pointer.Click(GameObject.Find("CurseIdol"));
        Trace(tracer);
        Assert.True(Engine.RunUntil(() => order.isReady, 2f));
        Assert.Equal(2.5f, order.starRating);
    }

    [Fact]
    public void EachMissingIngredientCostsAFullStar()
    {
        OpenMinigame(TakeOrder(4012));
        // ROSE alone for SULFUR and IMP FUR: one wrong and one missing, -2.
        Burn("PlantsBox", "ROSE", 1);
        PlaceItem();
        Assert.Equal(3f, Stars.rating);
    }

    /// <summary>The floating message a tool shows under the spot, read before it fades away.</summary>
    [Fact]
    public void AutomationButtonFinishesTheTracingWithItsUnlock()
    {
        RecipeInfo order = TakeOrder(4012);
        UnlockablesManager.Instance.unlockedUnlockables.Add(100503);
        OpenMinigame(order);
        Burn("MineralsBox", "SULFUR", 1);
        Burn("OdditiesBox", "IMP FUR", 2);
        PlaceItem();
        Pointer.Click(GameObject.Find("CharmIdol"));
        GameObject button = GameObject.Find("AutomationButtonCharm");
        Pointer.Click(button);
        Assert.False(button.GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.True(Engine.RunUntil(() => order.isReady, 2f));
        Assert.Equal(5f, order.starRating);
    }

    [Fact]
    public void TheSpellTracerVariantFailsOffItsPath()
    {
        Host.Play.OpenShop();
        GoToStation();
        MagicCircle circle = GameObject.Find("Magic Circle").GetComponent<MagicCircle>();
        GameObject spell = Object.Instantiate(circle.Get<GameObject>("spellPrefab"), M.craftingStationParent.transform);
        var art = spell.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();

        // The variant finds the path by its tag; off the path it fails, then comes back at the start.
        GameObject alt = Object.Instantiate(circle.Get<GameObject>("spellTracerPrefab"), M.craftingStationParent.transform);
        alt.transform.position = new Vector3(-200, 0);
        Pointer.Drag(alt, new Vector2(-200, 100), 5);
        Engine.Run(0.6f);
        Assert.Equal(Color.red, art.color);
        Assert.True(alt.activeSelf);
        Assert.Equal(new Vector3(-200, 0), alt.transform.position);
    }

    internal static string Message(string spot)
    {
        Engine.Run(0.2f);
        Transform t = GameObject.Find(spot).transform;
        return t.childCount == 0 ? null : t.GetChild(0).GetComponent<TMPro.TMP_Text>().text;
    }

    [Fact]
    public void MagicCircleShowsWhyNoPickerOpens()
    {
        // With an order open but the tutorial running, the click does nothing.
        TakeOrder(4011);
        GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled = true;
        GoToStation();
        Pointer.Click(GameObject.Find("Magic Circle"));
        Engine.Run(0.5f);
        Assert.Null(GameObject.Find("RecipeSelectionPanel(Clone)"));

        Assert.Empty(Engine.Errors);
        Host.Boot.Setup(System.IO.Path.Combine(DataFolder, "new"));
        Host.Play.OpenShop();
        GoToStation();
        Pointer.Click(GameObject.Find("Magic Circle"));
        Assert.Equal("No orders available", Message("MagicCircleRepSpot"));
        Engine.Run(1.5f);
        Assert.Equal(0, GameObject.Find("MagicCircleRepSpot").transform.childCount);

        Assert.Empty(Engine.Errors);
        Host.Boot.Setup(System.IO.Path.Combine(DataFolder, "demo"), "1.0.0-demo");
        Host.Play.OpenShop();
        GoToStation();
        Pointer.Click(GameObject.Find("Magic Circle"));
        Assert.Equal("Curses & enchantments are not available in demo!", Message("CandleMinigameIsLockedMessageSpawnPoint"));
    }

    [Fact]
    public void CandlesRaiseTheRatingAndGoOutUnlessAllAreLit()
    {
        RecipeInfo order = TakeOrder(4011);
        OpenMinigame(order);
        var candles = Object.FindObjectsOfType<Candle>().OrderBy(c => c.name).ToArray();
        GameObject spot1 = GameObject.Find("CandleSpot1");
        Pointer.Drag(candles[0].gameObject, spot1.transform.position, 10);
        Engine.Run(0.5f);
        Assert.True(candles[0].isPlaced);
        // An occupied spot is not a target: the second candle goes back.
        Vector3 home = candles[1].transform.position;
        Pointer.Drag(candles[1].gameObject, spot1.transform.position, 10);
        Engine.Run(0.5f);
        Assert.False(candles[1].isPlaced);
        Assert.Equal(home, candles[1].transform.position);
        Pointer.Drag(candles[1].gameObject, GameObject.Find("CandleSpot2").transform.position, 10);
        Pointer.Drag(candles[2].gameObject, GameObject.Find("CandleSpot3").transform.position, 10);
        Engine.Run(0.5f);

        // Lit while highlighted: +0.25 (capped at 5); out again after 5 s unless all are lit: -0.3.
        Candle Highlighted()
        {
            Candle c = null;
            Assert.True(Engine.RunUntil(() => (c = candles.FirstOrDefault(k => k.isHighlighted)) != null, 3f));
            return c;
        }
        Candle first = Highlighted();
        Pointer.Click(first.gameObject);
        Assert.True(first.isLit);
        Engine.Run(5.1f);
        Assert.False(first.isLit);
        Assert.Equal(4.7f, Stars.rating, 3);
        Pointer.Click(Highlighted().gameObject);
        Assert.Equal(4.95f, Stars.rating, 3);
        while (candles.Any(c => !c.isLit))
            Pointer.Click(Highlighted().gameObject);
        Assert.Equal(5f, Stars.rating);
        Engine.Run(0.3f);
        Assert.Equal(1f, GameObject.Find("RuneGlyph").GetComponent<CanvasGroup>().alpha, 2);

        // Three ingredients against no recipe handed over: three errors.
        Burn("MineralsBox", "SULFUR", 1);
        Burn("OdditiesBox", "IMP FUR", 2);
        Burn("PlantsBox", "ROSE", 3);
        GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().ingredientsInfo = new System.Collections.Generic.List<string>();
        PlaceItem();
        Assert.Equal(2f, Stars.rating);
    }
}
