using System.Linq;
using StandIn;
using UnityEngine;
using TwoPm.TooltipDemo;
using UnityEngine.UI;
using Xunit;
using static Host.Build;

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

    [Fact]
    public void WandBoxSaysWhenNoWandIsOrdered()
    {
        Host.Play.OpenShop();
        GoToStation();
        Pointer.Click(GameObject.Find("Wand Box"));
        Assert.Equal("No orders available", EnchantingTests.Message("NoOrdersSpotWandBox"));
        Assert.Null(GameObject.Find("RecipeSelectionPanel(Clone)"));
    }

    [Fact]
    public void ExtraClicksAndMissesCostStarsAndUnlocksAddThem()
    {
        RecipeInfo order = TakeOrder(4026);
        WandCharger wand = OpenWand(order);
        Assert.Equal(new[] { 1, 2, 3 }, wand.GetComponentsInChildren<Leaf>().Select(l => l.numOfRequiredClicks));
        Assert.Equal(6, wand.totalClicksLeft);
        // Two clicks beside the leaves leave 4 for 6 leaf clicks: the last two cost 0.2 each.
        Pointer.Click(GameObject.Find("ClickDetector"));
        Pointer.Click(GameObject.Find("ClickDetector"));
        ClickLeavesOff(wand);
        Assert.Equal(4.6f, Stars.rating, 3);

        // A click before the indicator sweeps does nothing; the sweep takes 1.75 - 0.25 x tier 1 seconds.
        CrystalChargingBar bar = ScratchDirtOff(wand);
        Engine.Step();
        Pointer.Click(bar.gameObject);
        Assert.Equal(4.6f, Stars.rating, 3);
        Assert.True(Engine.RunUntil(() => LeanTween.isTweening(bar.indicator), 1f));
        float start = Time.time;
        Assert.True(Engine.RunUntil(() => bar.indicator.transform.position.y <= bar.bottom.position.y, 3f));
        Assert.Equal(1.5f, Time.time - start, 1);

        // Each miss costs 0.3.
        var indicator = bar.indicator.GetComponent<CrystalChargingIndicator>();
        for (int i = 0; i < 5; i++)
        {
            Assert.True(Engine.RunUntil(() => !indicator.isInTargetZone, 2f));
            Pointer.Click(bar.gameObject);
        }
        Assert.Equal(3.1f, Stars.rating, 3);
        Assert.Equal(225f, ((RectTransform)bar.targetZone).sizeDelta.y);
        Hit(bar);
        Assert.Equal(225f * 0.67f, ((RectTransform)Bar().targetZone).sizeDelta.y, 2);
        Hit(Bar());

        // 100803 with SULFUR in the buffer +1, 101202 +0.5, then rounded to a half star.
        UnlockablesManager.Instance.unlockedUnlockables.AddRange(new[] { 100803, 101202 });
        M.ingredientsBuffer.Add(2013);
        DropGem();
        Assert.Equal(4.5f, order.starRating);
        Assert.Equal(1, Amount(2012));
    }

    /// <summary>
    /// A witch sitting at the coven, with what WandOrderButton's path looks up (the coven's own scene is another job's):
    /// CovenManager on "Coven" with today's witches already placed, the witch under her slot with
    /// "Interactions/WandOrderButton", the chat popup prefab and her hello sound.
    /// </summary>
    static WandOrderButton CovenWitch(int id, string slot)
    {
        GameManager m = GameManager.Instance;
        if (m.covenParent.GetComponent<CovenManager>() == null)
            m.covenParent.Add<CovenManager>();
        m.witchFamiliarityLevels[1001] = 12;
        m.covenLastInteractedDay = m.day;
        m.witchChatMessageInfoPrefab ??= Prefab("WitchChatMessageInfo", p =>
        {
            p.Add<CanvasGroup>();
            p.Add<WitchChatMessageInfo>(w =>
            {
                w.witchNameText = Text("WitchName", p);
                w.witchMessageText = Text("WitchMessage", p);
                w.witchSkeletonDataAssets = new System.Collections.Generic.List<Spine.Unity.SkeletonDataAsset>();
                w.witchSkeletonGraphic = Go("Witch", p).Add<Spine.Unity.SkeletonGraphic>();
                w.orderSpawnPoint = Go("OrderSpawnPoint", p).transform;
                w.timerImage = Go("Timer", p).Add<Image>();
                w.chatResponses = Go("ChatResponses", p, false);
                w.orderResponses = Go("OrderResponses", p, false);
                w.skipperImage = Button("Skipper", p).gameObject;
            });
        });
        Witch row = m.witches.GetWitchById(id);
        m.witchHelloSounds.Add(Sound(row.Name.ToLower() + "_hello", m.transform));
        GameObject witch = Go("Witch", Go(slot, m.covenParent));
        witch.Add<Image>();
        WitchInfo info = witch.Add<WitchInfo>(w => w.witch = row);
        info.witchImage = witch.GetComponent<Image>();
        info.witchSkeletonDataAssets = new System.Collections.Generic.List<Spine.Unity.SkeletonDataAsset>();
        info.witchSkeletonGraphic = Go("WitchSkeleton", witch).Add<Spine.Unity.SkeletonGraphic>();
        GameObject interactions = Go("Interactions", witch);
        Button("TakeGiftButton", interactions);
        Button order = Button("WandOrderButton", interactions);
        order.gameObject.Add<ReactToPointer>();
        WandOrderButton button = order.gameObject.Add<WandOrderButton>();
        order.onClick.AddPersistentListener(button, nameof(WandOrderButton.OrderWand));
        return button;
    }

    [Fact]
    public void CovenWitchTakesAWandOrderFromFamiliarityFour()
    {
        Host.Play.OpenShop();
        M.DisableSpawners();
        WandOrderButton bramble = CovenWitch(1002, "WitchSpawnPoint1");
        WandOrderButton morwen = CovenWitch(1003, "WitchSpawnPoint2");
        M.witchFamiliarityLevels[1002] = 3;
        M.witchFamiliarityLevels[1003] = 4;
        Host.Play.GoTo(M.covenParent);

        Assert.False(bramble.GetComponent<Button>().interactable);
        Assert.Equal("Raise your Relationship with this Witch to take a Wand order!", bramble.GetComponent<ReactToPointer>().TooltipMessage);
        Pointer.Click(bramble.gameObject);
        Assert.Null(GameObject.Find("WitchChatMessageInfo(Clone)"));

        Pointer.Click(morwen.gameObject);
        Engine.Run(0.6f);
        RecipeInfo preview = GameObject.Find("WitchChatMessageInfo(Clone)").GetComponentInChildren<RecipeInfo>();
        Assert.Equal(4025, preview.recipe.Id);
        Assert.InRange(preview.daysLeft, 1, 4);
        Assert.InRange(preview.goldOffered, (int)(12 * 0.8f) + M.day, 12 * 2 + M.day);
        Assert.Equal(1, preview.uniqueOrderId);
        Assert.True(preview.isCovenOrder);
        Assert.False(morwen.transform.parent.gameObject.activeSelf);
    }
}
