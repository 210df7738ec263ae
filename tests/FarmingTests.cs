using System.Linq;
using StandIn;
using TwoPm.TooltipDemo;
using UnityEngine;
using Xunit;

/// <summary>J18: the farm's patches, seeds, watering can and harvest.</summary>
public class FarmingTests : GameTest
{
    static GameManager M => GameManager.Instance;

    static FarmingPatch Patch(int n) => GameObject.Find("FarmingPatch" + n).GetComponent<FarmingPatch>();

    static void Water(FarmingPatch patch) => Pointer.Drag(GameObject.Find("WateringCan"), patch.transform.position, 10, null);

    static int Stock(int id) => M.ingredientsInInventory.Select(i => i.GetComponent<IngredientInfo>()).Where(i => i.id == id).Sum(i => i.ingredientAmount);

    [Fact]
    public void APlantedWateredSeedGrowsOnceADayAndIsHarvestedIntoTheInventory()
    {
        Play.NewRunInSanctuary();
        FarmingPatch patch = Patch(1);
        Pointer.Enter(patch.gameObject);
        Assert.Equal("Planted: None", ReactToPointer.ShownTooltip);

        Pointer.Click(patch.gameObject);
        Engine.Run(0.5f);
        GameObject panel = GameObject.Find("SeedSelectionPanel(Clone)");
        var seeds = panel.GetComponentsInChildren<IngredientInfo>();
        Assert.Equal(new[] { 2001, 2002 }, seeds.Select(s => s.id));
        Pointer.Click(seeds[0].gameObject);
        Engine.Run(0.5f);
        Assert.Equal((2001, 2, 1), (patch.plantedSeedId, patch.daysLeftToBloom, M.numOfSeedsPlanted));
        Assert.Equal("Planted: ROSE<br>Days needed to bloom: 2<br><color=#DC143C>Not Watered</color>", ReactToPointer.ShownTooltip);
        Assert.True(panel == null);

        Water(patch);
        Engine.Run(0.5f);
        Assert.True(patch.isWatered);
        Assert.Equal(1, M.numOfPlantsWatered);
        Play.NextDay(M.sanctuaryParent);
        Assert.Equal((1, false), (patch.daysLeftToBloom, patch.isWatered));
        Play.NextDay(M.sanctuaryParent);
        Assert.Equal(1, patch.daysLeftToBloom);

        Water(patch);
        Play.NextDay(M.sanctuaryParent);
        Assert.Equal(0, patch.daysLeftToBloom);
        IngredientInfo crop = patch.GetComponentInChildren<IngredientInfo>();
        Assert.Equal(2001, crop.ingredient.Id);
        int roses = Stock(2001);
        Pointer.Click(crop.gameObject);
        Engine.Run(1f);
        Assert.Equal(roses + 1, Stock(2001));
        Assert.Equal((0, 1), (patch.plantedSeedId, M.numOfPlantsGrown));
        Assert.True(crop == null);
    }
}
