using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>J11: crafting a wand at the wand box: leaves, dirt, the charging bar, the gem.</summary>
public class WandTests : StationTest
{
    WandCharger OpenWand(RecipeInfo order)
    {
        GoToStation();
        PickOrder("Wand Box", order.uniqueOrderId);
        Assert.True(Engine.RunUntil(() => GameObject.Find("Wand(Clone)") != null, 2f));
        Engine.Step();
        return GameObject.Find("Wand(Clone)").GetComponent<WandCharger>();
    }

    /// <summary>Clicks each leaf off (as many clicks as its colour asks) and waits for the dirt layer.</summary>
    static void ClickLeavesOff(WandCharger wand)
    {
        foreach (Leaf leaf in wand.GetComponentsInChildren<Leaf>())
        {
            for (int i = 0; i < leaf.numOfRequiredClicks; i++)
                Pointer.Click(leaf.gameObject);
            Engine.Run(0.2f);
        }
        Assert.True(Engine.RunUntil(() => wand.dirtyLayer.GetComponent<ScratchCard.ScratchCardMaskUGUI>().enabled, 2f));
    }

    /// <summary>The dirt scratched off: the scratch card's completion event (wired in the inspector) brings the charging bar.</summary>
    static CrystalChargingBar ScratchDirtOff(WandCharger wand)
    {
        wand.InstantiateCrystalChargingBar();
        return Bar();
    }

    static CrystalChargingBar Bar() => Object.FindObjectsOfType<CrystalChargingBar>().FirstOrDefault();

    /// <summary>Waits for the sweeping indicator to be in the zone, then clicks.</summary>
    static void Hit(CrystalChargingBar bar)
    {
        var indicator = bar.indicator.GetComponent<CrystalChargingIndicator>();
        Assert.True(Engine.RunUntil(() => indicator.isInTargetZone && LeanTween.isTweening(bar.indicator), 4f));
        Pointer.Click(bar.gameObject);
        Engine.Run(0.4f);
    }

    static void DropGem()
    {
        GameObject gem = null;
        Assert.True(Engine.RunUntil(() => (gem = GameObject.Find("Gem(Clone)")) != null, 2f));
        Engine.Step();
        Pointer.Drag(gem, GameObject.Find("GemSlot").transform.position, 10);
    }

    [Fact]
    public void WandOrderIsCraftedAtTheWandBox()
    {
        RecipeInfo order = TakeOrder(4026);
        UnlockablesManager.Instance.unlockedUnlockables.AddRange(new[] { 100402, 100802 });
        WandCharger wand = OpenWand(order);
        int gold = M.goldAmount;
        ClickLeavesOff(wand);
        CrystalChargingBar bar = ScratchDirtOff(wand);
        Hit(bar);
        Assert.Equal(1, wand.numOfSuccessfulHits);
        Hit(Bar());
        Assert.Equal(2, wand.numOfSuccessfulHits);
        DropGem();
        Assert.True(order.isReady);
        Engine.Run(1.5f);

        Assert.Equal(5f, order.starRating);
        Assert.Equal(1, M.numOfWandsCrafted);
        Assert.Contains(order.gameObject, M.ordersCraftedToday);
        Assert.Null(GameObject.Find("MinigamePanel(Clone)"));
        // SILVER used, and given back at 5 stars (100402); 10 gold more (100802).
        Assert.Equal(2, Amount(2012));
        Assert.Equal(gold + 10, M.goldAmount);
    }
}
