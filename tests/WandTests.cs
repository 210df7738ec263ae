/*
 * Crafts wand orders at the wand box and checks the stars, rewards and counters they give, plus
 * the coven route for taking a wand order. The minigame runs in a fixed order that the helpers
 * follow: OpenWand picks the order at the station, ClickLeavesOff clears the leaves until the dirt
 * mask turns on, ScratchDirtOff strokes the dirt until the charging bar appears, Hit clicks while
 * the indicator is in the target zone, and DropGem places the gem to finish. The helpers are
 * internal static, apart from OpenWand, so other test classes can run the same steps.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using TwoPm.TooltipDemo;
using UnityEngine.UI;
using Xunit;
using static Host.Build;

/// <summary>J11: crafting a wand at the wand box: leaves, dirt, the charging bar, the gem.</summary>
public class WandTests : CraftTest
{
    WandCharger OpenWand(RecipeInfo order)
    {
        GoToStation();
        // The order is picked by its uniqueOrderId, then the wand is waited for up to 2 seconds
        // and given one frame before it is used.
        PickOrder("Wand Box", order.uniqueOrderId);
        Assert.True(Engine.RunUntil(() => GameObject.Find("Wand(Clone)") != null, 2f));
        Engine.Step();
        return GameObject.Find("Wand(Clone)").GetComponent<WandCharger>();
    }

    /// <summary>Clicks each leaf off (as many clicks as its colour asks) and waits for the dirt layer.</summary>
    internal static void ClickLeavesOff(WandCharger wand)
    {
        // Each leaf gets exactly its required number of clicks, with 0.2 seconds after each leaf
        // so the next click does not land while it is still going.
        foreach (Leaf leaf in wand.GetComponentsInChildren<Leaf>())
        {
            for (int i = 0; i < leaf.numOfRequiredClicks; i++)
                Pointer.Click(leaf.gameObject);
            Engine.Run(0.2f);
        }
        Assert.True(Engine.RunUntil(() => wand.dirtyLayer.GetComponent<ScratchCard.ScratchCardMaskUGUI>().enabled, 2f));
    }

    /// <summary>
    /// Strokes from the dirt's middle to a 7x7 grid of points across it until the scratch card's completion (wired in
    /// the inspector) brings the charging bar; the first stroke leaves it dirty.
    /// </summary>
    internal static CrystalChargingBar ScratchDirtOff(WandCharger wand)
    {
        var corners = new Vector3[4];
        ((RectTransform)wand.dirtyLayer.transform).GetWorldCorners(corners);
        // At most 49 strokes, one per grid cell; the first is always made, and the loop stops as
        // soon as a bar appears.
        for (int i = 0; i < 49 && (i == 0 || Bar() == null); i++)
        {
            // Column i % 7 and row i / 7 aim at cell centres: i = 8 is column 1 and row 1, so
            // 1.5/7 of the way across and up from the lower-left corner.
            Pointer.Drag(wand.dirtyLayer, new Vector2(Mathf.Lerp(corners[0].x, corners[2].x, (i % 7 + 0.5f) / 7), Mathf.Lerp(corners[0].y, corners[2].y, (i / 7 + 0.5f) / 7)));
            if (i == 0)
                Assert.Null(Bar());
        }
        // Single fails if all 49 strokes left no bar or if more than one bar exists.
        return Object.FindObjectsOfType<CrystalChargingBar>().Single();
    }

    internal static CrystalChargingBar Bar() => Object.FindObjectsOfType<CrystalChargingBar>().FirstOrDefault();

    /// <summary>Waits for the sweeping indicator to be in the zone, then clicks.</summary>
    internal static void Hit(CrystalChargingBar bar)
    {
        var indicator = bar.indicator.GetComponent<CrystalChargingIndicator>();
        // Both conditions are required so the click lands during a sweep, not before the indicator
        // starts moving.
        Assert.True(Engine.RunUntil(() => indicator.isInTargetZone && LeanTween.isTweening(bar.indicator), 4f));
        Pointer.Click(bar.gameObject);
        // Later hits use a fresh Bar() lookup rather than the earlier reference, as the tests
        // below do.
        Engine.Run(0.4f);
    }

    internal static void DropGem()
    {
        GameObject gem = null;
        Assert.True(Engine.RunUntil(() => (gem = GameObject.Find("Gem(Clone)")) != null, 2f));
        // One frame passes before the gem is dragged to the slot.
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
        // Each hit in the zone adds one to numOfSuccessfulHits, and two hits lead on to the gem.
        Assert.Equal(1, wand.numOfSuccessfulHits);
        Hit(Bar());
        Assert.Equal(2, wand.numOfSuccessfulHits);
        DropGem();
        Assert.True(order.isReady);
        Engine.Run(1.5f);

        // With no extra clicks and no misses the wand earns the full 5 stars.
        Assert.Equal(5f, order.starRating);
        Assert.Equal(1, M.numOfWandsCrafted);
        Assert.Contains(order.gameObject, M.ordersCraftedToday);
        Assert.Null(GameObject.Find("MinigamePanel(Clone)"));
        // SILVER used, and given back at 5 stars (100402); 10 gold more (100802).
        Assert.Equal(2, Amount(2012));
        Assert.Equal(gold + 10, M.goldAmount);
    }

    [Fact]
    public void WandBoxSaysWhenNoWandIsOrdered()
    {
        Host.Play.OpenShop();
        GoToStation();
        Pointer.Click(GameObject.Find("Wand Box"));
        // With no wand order taken, the box shows this message and opens no recipe panel.
        Assert.Equal("No orders available", EnchantingTests.Message("NoOrdersSpotWandBox"));
        Assert.Null(GameObject.Find("RecipeSelectionPanel(Clone)"));
    }

    [Fact]
    public void ExtraClicksAndMissesCostStarsAndUnlocksAddThem()
    {
        RecipeInfo order = TakeOrder(4026);
        WandCharger wand = OpenWand(order);
        // Leaves needing 1, 2 and 3 clicks make 6, matching the click budget.
        Assert.Equal(new[] { 1, 2, 3 }, wand.GetComponentsInChildren<Leaf>().Select(l => l.numOfRequiredClicks));
        Assert.Equal(6, wand.totalClicksLeft);
        // Two clicks beside the leaves leave 4 for 6 leaf clicks: the last two cost 0.2 each.
        Pointer.Click(GameObject.Find("ClickDetector"));
        Pointer.Click(GameObject.Find("ClickDetector"));
        ClickLeavesOff(wand);
        // 5 less 2 × 0.2 gives 4.6.
        Assert.Equal(4.6f, Stars.rating, 3);

        // A click before the indicator sweeps does nothing; the sweep takes 1.75 - 0.25 x tier 1 seconds.
        CrystalChargingBar bar = ScratchDirtOff(wand);
        Engine.Step();
        Pointer.Click(bar.gameObject);
        Assert.Equal(4.6f, Stars.rating, 3);
        Assert.True(Engine.RunUntil(() => LeanTween.isTweening(bar.indicator), 1f));
        float start = Time.time;
        Assert.True(Engine.RunUntil(() => bar.indicator.transform.position.y <= bar.bottom.position.y, 3f));
        // For tier 1 that is 1.75 - 0.25 = 1.5 seconds, checked to one decimal place.
        Assert.Equal(1.5f, Time.time - start, 1);

        // Each miss costs 0.3.
        var indicator = bar.indicator.GetComponent<CrystalChargingIndicator>();
        for (int i = 0; i < 5; i++)
        {
            Assert.True(Engine.RunUntil(() => !indicator.isInTargetZone, 2f));
            Pointer.Click(bar.gameObject);
        }
        // Five misses at 0.3 each take 4.6 down to 3.1.
        Assert.Equal(3.1f, Stars.rating, 3);
        Assert.Equal(225f, ((RectTransform)bar.targetZone).sizeDelta.y);
        Hit(bar);
        // A hit shrinks the next bar's target zone to 67 percent: 225 becomes 150.75.
        Assert.Equal(225f * 0.67f, ((RectTransform)Bar().targetZone).sizeDelta.y, 2);
        Hit(Bar());

        // 100803 with SULFUR in the buffer +1, 101202 +0.5, then rounded to a half star.
        UnlockablesManager.Instance.unlockedUnlockables.AddRange(new[] { 100803, 101202 });
        M.ingredientsBuffer.Add(2013);
        DropGem();
        // 3.1 + 1 + 0.5 gives 4.6, which rounds to 4.5.
        Assert.Equal(4.5f, order.starRating);
        // Here one unit of 2012 remains, against two in the five-star test.
        Assert.Equal(1, Amount(2012));
    }

    [Fact]
    public void CovenWitchTakesAWandOrderFromFamiliarityFour()
    {
        Host.Play.OpenShop(difficulty: null);
        M.reputationAmount = 100;
        M.UpdateReputationAmountText();
        (M.witchFamiliarityLevels[1002], M.witchFamiliarityLevels[1004], M.witchFamiliarityLevels[1008]) = (4, 3, 4);
        Host.Play.GoTo(M.covenParent);
        WandOrderButton[] buttons = M.covenParent.GetComponent<CovenManager>().witchSpawnPoints
            .Select(spot => spot.transform.GetChild(0).Find("Interactions/WandOrderButton").GetComponent<WandOrderButton>()).ToArray();
        // Single fails unless exactly one spawned witch's button matches each level.
        WandOrderButton shy = buttons.Single(b => M.witchFamiliarityLevels[b.GetComponentInParent<WitchInfo>().id] == 3);
        WandOrderButton friend = buttons.Single(b => M.witchFamiliarityLevels[b.GetComponentInParent<WitchInfo>().id] == 4);

        Assert.False(shy.GetComponent<Button>().interactable);
        // Below level four the button is disabled, its tooltip says why, and clicking it opens no
        // chat.
        Assert.Equal("Raise your Relationship with this Witch to take a Wand order!", shy.GetComponent<ReactToPointer>().TooltipMessage);
        Pointer.Click(shy.gameObject);
        Assert.Null(Object.FindObjectOfType<WitchChatMessageInfo>());

        Pointer.Click(friend.gameObject);
        Engine.Run(0.6f);
        RecipeInfo preview = Object.FindObjectOfType<WitchChatMessageInfo>().GetComponentInChildren<RecipeInfo>();
        int tier = preview.recipe.MaxIngredientTier;
        // Days left lie between max(1, tier - 1) and tier + 3: a tier-2 recipe gives 1 to 5.
        Assert.InRange(preview.daysLeft, System.Math.Max(1, tier - 1), tier + 3);
        Assert.Equal(1, preview.uniqueOrderId);
        Assert.True(preview.isCovenOrder);
        // Taking the order hides the interactions group that holds the button.
        Assert.False(friend.transform.parent.gameObject.activeSelf);
    }
}
