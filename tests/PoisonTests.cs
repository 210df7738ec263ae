using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>J12: cleansing (or coating) a customer's item at the water bowl.</summary>
public class PoisonTests : CraftTest
{
    PoisonCleaningMinigameManager Open(RecipeInfo order)
    {
        GoToStation();
        PickOrder("Water Bowl", order.uniqueOrderId);
        Assert.True(Engine.RunUntil(() => GameObject.Find("PoisonCleaningMinigame(Clone)") != null, 2f));
        Engine.Run(0.3f);
        return GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>();
    }

    /// <summary>The oddity from the box into the bowl, until the rune's tracer is there.</summary>
    static GameObject PourIntoBowl(string ingredient)
    {
        Pointer.Click(GameObject.Find("OdditiesBox"));
        Engine.Run(0.5f);
        DragIngredient(ingredient, GameObject.Find("WaterBowl").transform.position);
        Assert.True(Engine.RunUntil(() => GameObject.Find("WaterBowlPathTracer(Clone)") != null, 2f));
        Engine.Run(0.3f);
        return GameObject.Find("WaterBowlPathTracer(Clone)");
    }

    /// <summary>Traces the rune; the sponge and the item appear, and the sponge is wetted in the bowl.</summary>
    static DraggableSponge TraceAndWetSponge(GameObject tracer)
    {
        Pointer.Drag(tracer, GameObject.FindWithTag("PathEnd").transform.position, 30);
        DraggableSponge sponge = null;
        Assert.True(Engine.RunUntil(() => (sponge = Object.FindObjectOfType<DraggableSponge>()) != null, 3f));
        Engine.Run(1f);
        Pointer.Drag(sponge.gameObject, GameObject.Find("WaterBowl").transform.position, 10);
        Engine.Run(0.6f);
        Assert.True(sponge.isWet);
        return sponge;
    }

    /// <summary>One wipe across the row of stains, up to the given stain (1-10).</summary>
    static void Wipe(DraggableSponge sponge, int lastStain = 10)
    {
        Pointer.Drag(sponge.gameObject, GameObject.Find("Stain" + lastStain).transform.position + new Vector3(30, 0), 50);
        Engine.Run(0.5f);
    }

    static Stain[] Stains => Object.FindObjectsOfType<Stain>().OrderBy(s => s.name).ToArray();

    [Fact]
    public void PoisonedItemIsCleansedAtTheWaterBowl()
    {
        RecipeInfo order = TakeOrder(4030);
        // 100702: the 40 % FAIRY DUST; 101102: +2 reputation and +5 gold.
        UnlockablesManager.Instance.unlockedUnlockables.AddRange(new[] { 100702, 101102 });
        int gold = M.goldAmount, reputation = M.reputationAmount;
        PoisonCleaningMinigameManager manager = Open(order);
        Assert.Equal("", manager.state);
        DraggableSponge sponge = TraceAndWetSponge(PourIntoBowl("FAIRY DUST"));
        Assert.Equal("Holy Water", manager.state);

        // Three wipes per stain; each wipe fades them by a third.
        Wipe(sponge);
        Wipe(sponge);
        Assert.All(Stains, s => Assert.Equal(2, s.counter));
        Assert.Equal(0.34f, Stains[0].GetComponent<CanvasGroup>().alpha, 2);
        Assert.Equal(0, manager.counter);
        Wipe(sponge, 9);
        Assert.Equal(9, manager.counter);
        Assert.False(order.isReady);
        // The completion's 40 % roll is this seed's first draw: 24.
        Random.InitState(1);
        Wipe(sponge);
        Assert.True(order.isReady);
        Engine.Run(1.5f);

        Assert.Empty(Object.FindObjectsOfType<Stain>());
        Assert.Equal(5f, order.starRating);
        Assert.Equal(1, M.numOfPoisonedItemsCleaned);
        Assert.Contains(order.gameObject, M.ordersCraftedToday);
        Assert.Null(GameObject.Find("MinigamePanel(Clone)"));
        Assert.Equal(gold + 5, M.goldAmount);
        Assert.Equal(reputation + 2, M.reputationAmount);
        // The FAIRY DUST went into the bowl; with 100702 the roll under 40 gives one back.
        Assert.Equal(1, Amount(2016));
    }

    [Fact]
    public void CoatingFadesStainsInAndCountsOnlyAtTen()
    {
        RecipeInfo order = TakeOrder(4031);
        PoisonCleaningMinigameManager manager = Open(order);
        Assert.All(Stains, s => Assert.Equal(0f, s.GetComponent<CanvasGroup>().alpha));
        GameObject tracer = PourIntoBowl("IMP FUR");
        Assert.Equal("Infernal Water", manager.state);

        // Off the path: -0.5, and the tracer starts over.
        Vector3 start = tracer.transform.position;
        Pointer.Drag(tracer, start + new Vector3(0, 120), 12);
        Engine.Run(0.6f);
        Assert.Equal(4.5f, Stars.rating);
        Assert.Equal(start, tracer.transform.position);
        DraggableSponge sponge = TraceAndWetSponge(tracer);

        Wipe(sponge);
        Assert.Equal(0.33f, Stains[0].GetComponent<CanvasGroup>().alpha, 2);
        Wipe(sponge);
        // A count that passes 10 without being 10 (11 on the first stain) never completes.
        manager.counter = 10;
        Wipe(sponge);
        Assert.Equal(20, manager.counter);
        Assert.False(order.isReady);
        Assert.Equal(10, Stains.Length);
        Assert.All(Stains, s => Assert.Equal(0.99f, s.GetComponent<CanvasGroup>().alpha, 2));
    }

    [Fact]
    public void WaterBowlShowsWhyNoPickerOpens()
    {
        Host.Play.OpenShop();
        GoToStation();
        Pointer.Click(GameObject.Find("Water Bowl"));
        Assert.Equal("No orders available", EnchantingTests.Message("WaterBowlGoldSpot"));

        Assert.Empty(Engine.Errors);
        Host.Boot.Setup(System.IO.Path.Combine(DataFolder, "demo"), "1.0.0-demo");
        Host.Play.OpenShop();
        GoToStation();
        Pointer.Click(GameObject.Find("Water Bowl"));
        Assert.Equal("Not available in demo!", EnchantingTests.Message("PoisonMinigameIsLockedMessageSpawnPoint"));
    }
}
