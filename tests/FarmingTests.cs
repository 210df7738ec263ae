/*
 * Drives the farm through simulated pointer input and engine time, then checks the state that the
 * GameManager singleton M and each FarmingPatch expose. The helpers chain together: Patch finds a
 * patch by number, Seeds clicks a patch and returns the entries of the seed panel that opens,
 * Plant picks the first entry, and Water drags the watering can onto a patch. Every test starts a
 * new run in the sanctuary with Play.NewRunInSanctuary before it touches any patch. The tests
 * cover growth and harvest, the rising unlock price, the demo's blocked patches, the seeds each
 * pitchfork upgrade offers, and the ritual rolls that can crop or wipe a seed when a patch is
 * watered.
 */
using System.Linq;
using StandIn;
using TwoPm.TooltipDemo;
using UnityEngine;
using Xunit;

/// <summary>J18: the farm's patches, seeds, watering can and harvest.</summary>
public class FarmingTests : GameTest
{
    /// <summary>
    /// Looks a patch up by its scene name, so Patch(3) finds the object "FarmingPatch3", and
    /// returns its FarmingPatch component.
    /// </summary>
    static FarmingPatch Patch(int n) => GameObject.Find("FarmingPatch" + n).GetComponent<FarmingPatch>();

    /// <summary>
    /// Waters by dragging the "WateringCan" object onto the patch's world position, the way a
    /// player would do it.
    /// </summary>
    internal static void Water(FarmingPatch patch) => Pointer.Drag(GameObject.Find("WateringCan"), patch.transform.position, 10, null);

    [Fact]
    public void APlantedWateredSeedGrowsOnceADayAndIsHarvestedIntoTheInventory()
    {
        Play.NewRunInSanctuary();
        FarmingPatch patch = Patch(1);
        Pointer.Enter(patch.gameObject);
        // A patch that has no seed reports "Planted: None" in its tooltip.
        Assert.Equal("Planted: None", ReactToPointer.ShownTooltip);

        Pointer.Click(patch.gameObject);
        Engine.Run(0.5f);
        GameObject panel = GameObject.Find("SeedSelectionPanel(Clone)");
        var seeds = panel.GetComponentsInChildren<IngredientInfo>();
        // With neither pitchfork upgrade, the panel lists only seeds 2001 and 2002.
        Assert.Equal(new[] { 2001, 2002 }, seeds.Select(s => s.id));
        Pointer.Click(seeds[0].gameObject);
        Engine.Run(0.5f);
        // Planting seed 2001 sets two days to bloom and counts one seed planted; the tuple
        // compares all three values in one assertion.
        Assert.Equal((2001, 2, 1), (patch.plantedSeedId, patch.daysLeftToBloom, M.numOfSeedsPlanted));
        Assert.Equal("Planted: ROSE<br>Days needed to bloom: 2<br><color=#DC143C>Not Watered</color>", ReactToPointer.ShownTooltip);
        // Unity's == null is true for a destroyed object, so this shows the panel was closed after
        // the pick.
        Assert.True(panel == null);

        Water(patch);
        Engine.Run(0.5f);
        Assert.True(patch.isWatered);
        Assert.Equal(1, M.numOfPlantsWatered);
        // Growth trace: watered with 2 days left, one day brings it to 1 and leaves the patch dry
        // again.
        Play.NextDay(M.sanctuaryParent);
        Assert.Equal((1, false), (patch.daysLeftToBloom, patch.isWatered));
        // A day spent dry does not advance growth, so the count stays at 1.
        Play.NextDay(M.sanctuaryParent);
        Assert.Equal(1, patch.daysLeftToBloom);

        Water(patch);
        // Watered on the last day, the count reaches 0 and a crop appears as a child
        // IngredientInfo of the patch.
        Play.NextDay(M.sanctuaryParent);
        Assert.Equal(0, patch.daysLeftToBloom);
        IngredientInfo crop = patch.GetComponentInChildren<IngredientInfo>();
        Assert.Equal(2001, crop.ingredient.Id);
        int roses = Stock(2001);
        // Clicking the crop harvests it, which adds one to the inventory stock, clears
        // plantedSeedId to 0, counts one plant grown and destroys the crop object.
        Pointer.Click(crop.gameObject);
        Engine.Run(1f);
        Assert.Equal(roses + 1, Stock(2001));
        Assert.Equal((0, 1), (patch.plantedSeedId, M.numOfPlantsGrown));
        Assert.True(crop == null);
    }

    /// <summary>Opens a patch's seed panel and returns the seeds it lists.</summary>
    static IngredientInfo[] Seeds(FarmingPatch patch)
    {
        Pointer.Click(patch.gameObject);
        Engine.Run(0.5f);
        return GameObject.Find("SeedSelectionPanel(Clone)").GetComponentsInChildren<IngredientInfo>();
    }

    /// <summary>
    /// Only the first listed seed is planted, which with no upgrades is 2001.
    /// </summary>
    internal static void Plant(FarmingPatch patch)
    {
        Pointer.Click(Seeds(patch)[0].gameObject);
        Engine.Run(0.5f);
    }

    [Fact]
    public void ALockedPatchIsUnlockedForFortyGoldPerPatchAlreadyOpen()
    {
        Play.NewRunInSanctuary();
        Pointer.Enter(Patch(3).gameObject);
        // Patches 1 and 2 start open, and the third costs 40.
        Assert.Equal("Unlock this patch for 40 Coins", ReactToPointer.ShownTooltip);

        Pointer.Click(Patch(3).gameObject);
        Engine.Run(0.5f);
        // Rejecting the panel closes it and leaves the starting 100 gold untouched.
        Pointer.Click(GameObject.Find("FarmingPatchConfirmationPanel(Clone)/RejectButton"));
        Engine.Run(0.5f);
        Assert.Null(GameObject.Find("FarmingPatchConfirmationPanel(Clone)"));
        Assert.Equal(100, M.goldAmount);

        Pointer.Click(Patch(3).gameObject);
        Engine.Run(0.5f);
        Pointer.Click(GameObject.Find("FarmingPatchConfirmationPanel(Clone)/ConfirmButton"));
        Engine.Run(0.5f);
        // Confirming costs 40 (100 to 60), opens the patch and removes its
        // "LockedFarmingPatch(Clone)" child.
        Assert.Equal(60, M.goldAmount);
        Assert.False(Patch(3).isLocked);
        Assert.Null(GameObject.Find("FarmingPatchConfirmationPanel(Clone)"));
        Assert.Null(Patch(3).transform.Find("LockedFarmingPatch(Clone)"));
        Pointer.Enter(Patch(4).gameObject);
        // The price rises by 40 with each purchase: 40, 80, 120, then 160 for patch 6.
        Assert.Equal("Unlock this patch for 80 Coins", ReactToPointer.ShownTooltip);

        // Short of the 80: the patch opens no panel.
        Pointer.Click(Patch(4).gameObject);
        Engine.Run(0.5f);
        Assert.Null(GameObject.Find("FarmingPatchConfirmationPanel(Clone)"));

        M.goldAmount = 500;
        foreach (int n in new[] { 4, 5 })
        {
            Pointer.Click(Patch(n).gameObject);
            Engine.Run(0.5f);
            // Double-clicked: the second click lands while the panel fades and buys nothing more.
            Pointer.Click(GameObject.Find("FarmingPatchConfirmationPanel(Clone)/ConfirmButton"));
            Pointer.Click(GameObject.Find("FarmingPatchConfirmationPanel(Clone)/ConfirmButton"));
            Engine.Run(0.5f);
        }
        // Patches 4 and 5 cost 80 and 120 once each, despite the double clicks, leaving 300 of the
        // 500.
        Assert.Equal(500 - 80 - 120, M.goldAmount);
        Pointer.Enter(Patch(6).gameObject);
        Assert.Equal("Unlock this patch for 160 Coins", ReactToPointer.ShownTooltip);
        Engine.Step();
        // After one frame the manager's per-patch lists are rebuilt, so its isLocked array
        // reflects the purchases.
        M.farmingManager.PopulateFarmingPatchInfoLists();
        // There are eight entries: patches 1 to 5 are now open and 6 to 8 are still locked.
        Assert.Equal(new[] { false, false, false, false, false, true, true, true }, M.farmingManager.isLocked);
    }

    [Fact]
    public void TheDemoBlocksPatchesSixToEightAndOffersOnlyItsPlants()
    {
        // Sets the host up again with a demo version string, so the run below is a demo run.
        Host.Boot.Setup(DataFolder, "1.0.0-demo");
        Play.NewRunInSanctuary();
        M.goldAmount = 500;
        Pointer.Enter(Patch(6).gameObject);
        Assert.Equal("This patch is not available in demo", ReactToPointer.ShownTooltip);
        // Only patches 1 to 5 are marked available in the demo.
        Assert.Equal(new[] { true, true, true, true, true, false, false, false }, Enumerable.Range(1, 8).Select(n => Patch(n).isAvailableInDemo));
        // A blocked patch can't be bought, so the gold stays, and takes no seed.
        Pointer.Click(Patch(6).gameObject);
        Engine.Run(0.5f);
        Assert.Null(GameObject.Find("FarmingPatchConfirmationPanel(Clone)"));
        Assert.Equal(500, M.goldAmount);
        Assert.True(Patch(6).isLocked);
        Assert.Null(GameObject.Find("SeedSelectionPanel(Clone)"));

        M.isSilverPitchforkUpgradeUsed = true;
        // In the demo, the silver pitchfork offers four seeds, where the full game offers five.
        Assert.Equal(new[] { 2001, 2002, 2003, 2004 }, Seeds(Patch(1)).Select(s => s.id));
    }

    [Fact]
    public void SeedsOfferedFollowThePitchforks()
    {
        Play.NewRunInSanctuary();
        // Each case gives the two upgrade flags and the seeds expected: the plain pitchfork adds
        // 2003 and 2004, and the silver one adds 2005 whether or not the plain one is set.
        var cases = new[] { (false, false, new[] { 2001, 2002 }), (true, false, new[] { 2001, 2002, 2003, 2004 }), (false, true, new[] { 2001, 2002, 2003, 2004, 2005 }), (true, true, new[] { 2001, 2002, 2003, 2004, 2005 }) };
        foreach ((bool pitchfork, bool silver, int[] expected) in cases)
        {
            M.isPitchforkUpgradeUsed = pitchfork;
            M.isSilverPitchforkUpgradeUsed = silver;
            Assert.Equal(expected, Seeds(Patch(1)).Select(s => s.id));
            // Clicking the sanctuary's click detector panel dismisses the seed panel, so the next
            // case opens a new one with the new flags.
            Pointer.Click(M.clickDetectorPanelSanctuary);
            Engine.Run(0.5f);
        }
    }

    [Fact]
    public void OnlyASeededDryPatchIsWateredAndRitualsMayCropOrWipeIt()
    {
        Play.NewRunInSanctuary();
        GameObject can = GameObject.Find("WateringCan");
        Water(Patch(1));
        Engine.Run(0.5f);
        // Water poured on an empty patch is ignored.
        Assert.False(Patch(1).isWatered);
        Plant(Patch(1));
        Water(Patch(1));
        Engine.Run(0.5f);
        Water(Patch(1));
        Engine.Run(0.5f);
        Assert.True(Patch(1).isWatered);
        // The second watering of a patch that is already wet is not counted again.
        Assert.Equal(1, M.numOfPlantsWatered);

        // A roll of 0 in 10 under ritual 6205 crops at once; 6202 wipes the seed on 0 in 2 and blooms it on 1.
        M.activeRitualId = 6205;
        Plant(Patch(2));
        Play.Roll(10, 0);
        // Sends the can's trigger message straight to the patch's collider, which runs the
        // watering logic at once without a drag or any engine time.
        can.SendMessage("OnTriggerEnter2D", Patch(2).GetComponent<Collider2D>());
        Assert.Equal((0, false, 2001), (Patch(2).daysLeftToBloom, Patch(2).isWatered, Patch(2).GetComponentInChildren<IngredientInfo>().ingredient.Id));

        M.activeRitualId = 6202;
        M.goldAmount = 500;
        Pointer.Click(Patch(3).gameObject);
        Engine.Run(0.5f);
        // Patch 3 has to be bought first, because only patches 1 and 2 are open; the 500 gold
        // covers its price.
        Pointer.Click(GameObject.Find("FarmingPatchConfirmationPanel(Clone)/ConfirmButton"));
        Engine.Run(0.5f);
        foreach ((int n, int roll) in new[] { (1, 0), (3, 1) })
        {
            Patch(n).isWatered = false; // dry again, as a day of growth leaves it
            if (n == 3)
                Plant(Patch(3));
            Play.Roll(2, roll);
            can.SendMessage("OnTriggerEnter2D", Patch(n).GetComponent<Collider2D>());
        }
        // Patch 1 still held its rose from the start of the test, and roll 0 removed that seed and
        // reset the tooltip.
        Assert.Equal((0, "Planted: None"), (Patch(1).plantedSeedId, Patch(1).GetComponent<ReactToPointer>().TooltipMessage));
        Assert.Equal((2001, 0), (Patch(3).plantedSeedId, Patch(3).daysLeftToBloom));
        Assert.NotNull(Patch(3).GetComponentInChildren<IngredientInfo>());
    }
}
