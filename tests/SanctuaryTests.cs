using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>What a player does to reach the sanctuary and come back to it on later days, for J17-J19.</summary>
static class Play
{
    static GameManager M => GameManager.Instance;

    /// <summary>The shop's day is over: its clock's end stops the spawners and shows the build button (ShopTimer.Update).</summary>
    public static void DayOver()
    {
        M.DisableSpawners();
        GameObject.Find("GameCanvas").transform.Find("BuildButton").gameObject.SetActive(true);
    }

    /// <summary>A new run; its first day over, the player travels to the sanctuary.</summary>
    public static void NewRunInSanctuary()
    {
        Host.Play.OpenShop();
        DayOver();
        Host.Play.GoTo(M.sanctuaryParent);
    }

    /// <summary>A sanctuary spot holds the given upgrade, as a run loaded from the save holds it; the next entry places it.</summary>
    public static void Built(string category, int id)
        => M.sanctuaryUpgradePlacers.Find(p => p.name == category).GetComponent<SanctuaryUpgradePlacer>().sanctuaryUpgrade = M.sanctuaryUpgrades.GetSanctuaryUpgradeById(id);

    /// <summary>An object of the sanctuary by its path there, e.g. "WELL1/Well".</summary>
    public static GameObject At(string path) => M.sanctuaryParent.transform.Find(path).gameObject;

    /// <summary>Clicks the object and lets the game play on for a while.</summary>
    public static void Click(GameObject target, float seconds = 1f)
    {
        Pointer.Click(target);
        Engine.Run(seconds);
    }

    public static void Click(string path, float seconds = 1f) => Click(path == "BuildButton" ? GameObject.Find(path) : At(path), seconds);

    /// <summary>The gathered ingredients lying in an area, waiting to be picked up.</summary>
    public static IngredientInfo[] Lying(GameObject area) => area.GetComponentsInChildren<IngredientInfo>().Where(i => i.transform.parent == area.transform).ToArray();

    public static int Stock(int id) => M.ingredientsInInventory.Select(i => i.GetComponent<IngredientInfo>()).Where(i => i.id == id).Sum(i => i.ingredientAmount);

    /// <summary>Seeds the random numbers so that the next Random.Range(0, range) gives value.</summary>
    public static void Roll(int range, int value)
    {
        int seed = 0;
        do
            Random.InitState(++seed);
        while (Random.Range(0, range) != value);
        Random.InitState(seed);
    }

    /// <summary>Back to the shop, whose opening starts the next day; that day over, back to area.</summary>
    public static void NextDay(GameObject area)
    {
        Host.Play.GoTo(M.shopParent);
        DayOver();
        Host.Play.GoTo(area);
    }
}

/// <summary>J17: gathering in the sanctuary.</summary>
public class SanctuaryTests : GameTest
{
    static GameManager M => GameManager.Instance;

    static bool Shown(string alert) => M.sanctuaryParent.transform.Find(alert).gameObject.activeSelf;

    [Fact]
    public void EntryPlacesTheBuiltWellsAndResetsTheAlertsOnceADay()
    {
        Play.NewRunInSanctuary();
        Assert.True(Shown("AlertCrystal") && Shown("AlertLake"));
        Assert.False(Shown("AlertWell"));
        Play.Click("WELL1/Well");
        Assert.Equal((50, 100, 1), (M.reputationAmount, M.goldAmount, M.wellLastInteractedDay));

        Play.Built("WELL1", 5101);
        Play.NextDay(M.sanctuaryParent);
        var well = M.sanctuaryParent.transform.Find("WELL1").GetComponent<SanctuaryUpgradePlacer>();
        Assert.Equal(5101, well.id);
        Assert.True(M.isWhisperingWellUpgradeUsed);
        Assert.True(Shown("AlertWell"));
        Pointer.Enter(Play.At("WELL1/Well"));
        Assert.Equal("<color=white>Whispering Well</color><br>Wishes.", TwoPm.TooltipDemo.ReactToPointer.ShownTooltip);
        Play.Click("WELL1/Well");
        Play.Click("WELL1/Well");
        Assert.Equal((55, 100), (M.reputationAmount, M.goldAmount));
        Assert.False(Shown("AlertWell"));

        Play.Built("WELL1", 5103);
        Host.Play.GoTo(M.shopParent);
        Assert.False(M.isWhisperingWellUpgradeUsed);
        Play.DayOver();
        Host.Play.GoTo(M.sanctuaryParent);
        Assert.True(Shown("AlertWell"));
        Play.Click("WELL1/Well");
        Assert.Equal((55, 115), (M.reputationAmount, M.goldAmount));
        Assert.False(M.isWhisperingWellUpgradeUsed);
    }

    [Theory]
    [InlineData(5105, 2, 5)]
    [InlineData(5106, 3, 10)]
    [InlineData(5107, 5, 100)]
    public void TheStatueBlessesOnceADayOutsideBuildMode(int statue, int reputation, int gold)
    {
        Host.Play.OpenShop();
        Play.DayOver();
        Play.Built("STATUE1", statue);
        Host.Play.GoTo(M.sanctuaryParent);
        Play.Click("BuildButton");
        Play.Click("STATUE1/Statue");
        Assert.Equal((50, 100, 0), (M.reputationAmount, M.goldAmount, M.statueLastInteractedDay));
        Play.Click("BuildButton");
        Play.Click("STATUE1/Statue", 0.1f);
        Assert.Equal("+ " + gold, Play.At("STATUE1/Statue/StatueGoldSpot").GetComponentInChildren<TMPro.TMP_Text>().text);
        Play.Click("STATUE1/Statue");
        Assert.Equal((50 + reputation, 100 + gold, 1), (M.reputationAmount, M.goldAmount, M.statueLastInteractedDay));
    }
}
