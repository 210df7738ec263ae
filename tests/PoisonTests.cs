using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>J12: cleansing (or coating) a customer's item at the water bowl.</summary>
public class PoisonTests : StationTest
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
        Wipe(sponge);
        Assert.True(order.isReady);
        Engine.Run(1.5f);

        Assert.Empty(Object.FindObjectsOfType<Stain>());
        Assert.Equal(5f, order.starRating);
        Assert.Equal(1, M.numOfPoisonedItemsCleaned);
        Assert.Contains(order.gameObject, M.ordersCraftedToday);
        Assert.Null(GameObject.Find("MinigamePanel(Clone)"));
        Assert.Equal(0, Amount(2016));
    }
}
