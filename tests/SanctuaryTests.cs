/*
 * Play gathers the moves the sanctuary tests repeat. It ends the shop's day by setting ShopTimer's
 * fields and stopping the spawners, and travels between the shop and the gathering areas. It can
 * seed Random so a chance roll lands on a chosen value, and can put an upgrade on a sanctuary spot
 * for the next entry to place. SanctuaryTests then checks what a click on each spot gives, what
 * build mode blocks, and how each spot's last-interacted day limits it to once a day. Day changes
 * go through NextDay.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>What a player does to reach the sanctuary and come back to it on later days, for J17-J19.</summary>
static class Play
{
    static GameManager M => GameManager.Instance;

    /// <summary>The shop's day is over, as ShopTimer.Update leaves it: the clock at 0 and the spawners stopped, the last customer gone, the build button shown.</summary>
    public static void DayOver()
    {
        // Reproduces the end-of-day state directly instead of waiting for the timer to run down,
        // including turning on the build button.
        ShopTimer timer = M.shopParent.GetComponent<ShopTimer>();
        timer.remainingTime = 0f;
        timer.didLastCustomerLeave = true;
        M.DisableSpawners();
        GameObject.Find("GameCanvas").transform.Find("BuildButton").gameObject.SetActive(true);
    }

    /// <summary>A new run; its first day over, the player travels to the sanctuary.</summary>
    public static void NewRunInSanctuary()
    {
        // The first day is ended before the walk, so the sanctuary is entered after the shop's
        // day.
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
        // Run lets fades, animations and drops settle. A shorter time is passed where the next
        // click must land while an effect still runs.
        Pointer.Click(target);
        Engine.Run(seconds);
    }

    public static void Click(string path, float seconds = 1f) => Click(At(path), seconds);

    /// <summary>Clicks the build button, which turns build mode on or off.</summary>
    public static void BuildButton() => Click(GameObject.Find("BuildButton"));

    /// <summary>The gathered ingredients lying in an area, waiting to be picked up.</summary>
    public static IngredientInfo[] Lying(GameObject area) => area.GetComponentsInChildren<IngredientInfo>().Where(i => i.transform.parent == area.transform).ToArray();

    /// <summary>Seeds the random numbers so that the next Random.Range(0, range) gives value.</summary>
    public static void Roll(int range, int value)
    {
        // Tries seeds 1, 2, 3 and so on, drawing once after each, until a draw equals value.
        // Reseeding with that seed lets the game's next draw repeat it. For example, Roll(100, 35)
        // stops at the first seed whose first Random.Range(0, 100) is 35. value must lie in 0 to
        // range - 1.
        int seed = 0;
        do
            Random.InitState(++seed);
        while (Random.Range(0, range) != value);
        Random.InitState(seed);
    }

    /// <summary>On to the next day as the map's confirm does it (back to the shop, whose opening counts and saves the day); that day over, back to area.</summary>
    public static void NextDay(GameObject area)
    {
        // Set before the trip so the shop's opening treats it as the next day, as the map's
        // confirm would.
        M.isProceedingToNextDay = true;
        Host.Play.GoTo(M.shopParent);
        DayOver();
        Host.Play.GoTo(area);
    }
}

/// <summary>J17: gathering in the sanctuary.</summary>
public class SanctuaryTests : GameTest
{
    /// <summary>
    /// Whether the named alert under the sanctuary is active; it throws if there is no such child.
    /// </summary>
    static bool Shown(string alert) => M.sanctuaryParent.transform.Find(alert).gameObject.activeSelf;

    [Fact]
    public void EntryPlacesTheBuiltWellsAndResetsTheAlertsOnceADay()
    {
        Play.NewRunInSanctuary();
        Assert.True(Shown("AlertCrystal") && Shown("AlertLake"));
        Assert.False(Shown("AlertWell"));
        Play.Click("WELL1/Well");
        // The unbuilt well pays nothing: reputation stays 50 and gold 100. The click still records
        // day 1 as the well's visit.
        Assert.Equal((50, 100, 1), (M.reputationAmount, M.goldAmount, M.wellLastInteractedDay));

        Play.Built("WELL1", 5101);
        Play.NextDay(M.sanctuaryParent);
        var well = M.sanctuaryParent.transform.Find("WELL1").GetComponent<SanctuaryUpgradePlacer>();
        // On the next entry the placer reports the built upgrade's id, and the well's alert is
        // shown for the new day.
        Assert.Equal(5101, well.id);
        Assert.True(M.isWhisperingWellUpgradeUsed);
        Assert.True(Shown("AlertWell"));
        Pointer.Enter(Play.At("WELL1/Well"));
        Assert.Equal("<color=white>Whispering Well</color><br>Wishes.", TwoPm.TooltipDemo.ReactToPointer.ShownTooltip);
        // A double click, the second while the alert still fades, then one more.
        Play.Click("WELL1/Well", 0.1f);
        Play.Click("WELL1/Well");
        Play.Click("WELL1/Well");
        // Three clicks pay +5 reputation only once: 50 becomes 55 and gold stays 100.
        Assert.Equal((55, 100), (M.reputationAmount, M.goldAmount));
        Assert.False(Shown("AlertWell"));

        Play.Built("WELL1", 5103);
        // This trip to the shop goes without the next-day flag. isWhisperingWellUpgradeUsed reads
        // false afterwards, and on return the new well shows its alert and pays +15 gold with
        // reputation unchanged.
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
        // Each row is a statue id with its reputation and gold blessing; for example, 5106 takes
        // 50/100 to 53/110.
        Host.Play.OpenShop();
        Play.DayOver();
        Play.Built("STATUE1", statue);
        Host.Play.GoTo(M.sanctuaryParent);
        // With build mode on, clicking the statue pays nothing and leaves its last day at 0.
        Play.BuildButton();
        Play.Click("STATUE1/Statue");
        Assert.Equal((50, 100, 0), (M.reputationAmount, M.goldAmount, M.statueLastInteractedDay));
        Play.BuildButton();
        // The short run catches the floating "+ gold" text while it still shows.
        Play.Click("STATUE1/Statue", 0.1f);
        Assert.Equal("+ " + gold, Play.At("STATUE1/Statue/StatueGoldSpot").GetComponentInChildren<TMPro.TMP_Text>().text);
        Play.Click("STATUE1/Statue");
        Assert.Equal((50 + reputation, 100 + gold, 1), (M.reputationAmount, M.goldAmount, M.statueLastInteractedDay));
    }

    [Fact]
    public void TheGeodeCracksOverFiveClicksAndDispensesMoreMineralsWithFloatingGeodes()
    {
        Play.NewRunInSanctuary();
        GameObject crystal = Play.At("GEODE1/Crystal");
        Pointer.Click(crystal);
        // The second click plays the crack animation from stage 1 to stage 2.
        Play.Click(crystal, 0.5f);
        Assert.Equal("Geode 1 to 2", crystal.GetComponentInChildren<Spine.Unity.SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name);
        for (int i = 0; i < 4; i++)
            Play.Click(crystal, 0.5f);
        Engine.Run(1f);
        IngredientInfo[] minerals = Play.Lying(M.sanctuaryParent);
        // The plain geode drops one or two minerals, counted in numOfCrystalsMined, and its alert
        // is cleared.
        Assert.InRange(minerals.Length, 1, 2);
        Assert.Equal(minerals.Length, M.numOfCrystalsMined);
        Assert.All(minerals, m => Assert.Equal("Mineral", m.type));
        Assert.False(Play.At("AlertCrystal").activeSelf);

        int stock = Stock(minerals[0].id);
        // Clicking a lying mineral adds one to its stock.
        Play.Click(minerals[0].gameObject, 2f);
        Assert.Equal(stock + 1, Stock(minerals[0].id));

        Play.Built("GEODE1", 5121);
        Play.NextDay(M.sanctuaryParent);
        int mined = M.numOfCrystalsMined;
        for (int i = 0; i < 5; i++)
            Play.Click(crystal, 0.5f);
        Engine.Run(1.5f);
        // With 5121 built, five clicks on the next day add three or four minerals, and the
        // floating geodes loop their animation.
        Assert.InRange(M.numOfCrystalsMined - mined, 3, 4);
        Assert.Equal("Crystal-Animation-loop", Play.At("GEODE1/FloatingGeodes").GetComponentInChildren<Spine.Unity.SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name);
    }

    [Fact]
    public void TheLakeGivesAnOddityADayOfItsUpgradesTierAndTheThirtiethEarnsAnAchievement()
    {
        Play.NewRunInSanctuary();
        // Starting at 27, three more oddities reach 30, the count at which the achievement is set.
        M.numOfOdditiesFoundInTheLake = 27;
        Play.Click("LAKE1/Lake");
        Play.Click("LAKE1/Lake");
        Assert.Equal(new[] { 1 }, Play.Lying(M.sanctuaryParent).Select(i => i.tier));
        Assert.Equal(1, M.lakeLastInteractedDay);

        Play.Built("LAKE1", 5112);
        Play.NextDay(M.sanctuaryParent);
        Play.BuildButton();
        // A build-mode click on day 2 gives nothing; the count reads 28 from day 1's oddity.
        Play.Click("LAKE1/Lake");
        Assert.Equal(28, M.numOfOdditiesFoundInTheLake);
        Play.BuildButton();
        Play.Click("LAKE1/Lake");
        Assert.Equal(new[] { 2 }, Play.Lying(M.sanctuaryParent).Select(i => i.tier));
        // Before the thirtieth oddity the achievements table has no entry for it.
        Assert.False(Steamworks.SteamUserStats.Achievements.ContainsKey("Achievement16"));

        Play.Built("LAKE1", 5113);
        Play.NextDay(M.sanctuaryParent);
        Play.Click("LAKE1/Lake");
        Assert.Equal(new[] { 3 }, Play.Lying(M.sanctuaryParent).Select(i => i.tier));
        Assert.Equal(30, M.numOfOdditiesFoundInTheLake);
        Assert.True(Steamworks.SteamUserStats.Achievements["Achievement16"]);
    }

    [Fact]
    public void TheBloomingTreeGivesEveryTierThreePlantAndTheWishingTreeOneChosenPlant()
    {
        Play.NewRunInSanctuary();
        // The unbuilt tree gives nothing and records no visit, so its day stays 0.
        Play.Click("TREE1/Tree");
        Assert.Empty(Play.Lying(M.sanctuaryParent));
        Assert.Equal(0, M.treeLastInteractedDay);

        Play.Built("TREE1", 5111);
        Play.NextDay(M.sanctuaryParent);
        Play.Click("TREE1/Tree", 2f);
        Play.Click("TREE1/Tree", 2f);
        // With 5111, two clicks leave the single plant 2005 and record day 2.
        Assert.Equal(new[] { 2005 }, Play.Lying(M.sanctuaryParent).Select(i => i.id));
        Assert.Equal(2, M.treeLastInteractedDay);

        Play.Built("TREE1", 5110);
        Play.NextDay(M.sanctuaryParent);
        Play.Click("TREE1/Tree");
        IngredientInfo[] plants = GameObject.Find("WishingTreeSelectionPanel(Clone)").GetComponentsInChildren<IngredientInfo>();
        // With 5110 the click opens a choice of five plants. Picking the third adds one 2003 to
        // stock, records day 3 and closes the panel; the tree opens nothing more that day.
        Assert.Equal(new[] { 2001, 2002, 2003, 2004, 2005 }, plants.Select(p => p.id));
        Play.Click(plants[2].gameObject);
        Assert.Equal(1, Stock(2003));
        Assert.Equal(3, M.treeLastInteractedDay);
        Assert.Null(GameObject.Find("WishingTreeSelectionPanel(Clone)"));
        Play.Click("TREE1/Tree");
        Assert.Null(GameObject.Find("WishingTreeSelectionPanel(Clone)"));
    }

    [Fact]
    public void TheFairyDenGivesFairyDustOnceADayFromTheCageOrFromTheBranchForAGoldCoin()
    {
        Host.Play.OpenShop();
        Play.DayOver();
        Play.Built("DEN1", 5114);
        Host.Play.GoTo(M.sanctuaryParent);
        Play.Click("DEN1/FairyDen");
        Play.Click("DEN1/FairyDen");
        Assert.Equal(new[] { 2016 }, Play.Lying(M.sanctuaryParent).Select(i => i.id));

        Play.Built("DEN1", 5115);
        Play.NextDay(M.sanctuaryParent);
        Play.Click("DEN1/FairyDen");
        Play.Click("DEN1/FairyDen");
        // With 5115 the clicks cost one gold coin (100 to 99) and give nothing that day.
        Assert.Equal(99, M.goldAmount);
        Assert.Empty(Play.Lying(M.sanctuaryParent));

        // The next day the gold left in the stump pays off on a roll of 35 or more in 100.
        Play.NextDay(M.sanctuaryParent);
        // A roll of 10 is under 35 and gives nothing. The roll of 35 then gives the dust without
        // another coin, so gold stays 99.
        Play.Roll(100, 10);
        Play.Click("DEN1/FairyDen");
        Assert.Empty(Play.Lying(M.sanctuaryParent));
        Play.Roll(100, 35);
        Play.Click("DEN1/FairyDen");
        Play.Click("DEN1/FairyDen");
        Assert.Equal(new[] { 2016 }, Play.Lying(M.sanctuaryParent).Select(i => i.id));
        Assert.Equal(99, M.goldAmount);
    }

    [Fact]
    public void TheFamiliarHouseGivesItsHomesGiftsOnceADay()
    {
        Play.NewRunInSanctuary();
        Play.Click("HOUSE1/FamiliarHouse");
        // The unbuilt house still records day 1 as its visit.
        Assert.Equal(1, M.specialLastInteractedDay);
        Play.Built("HOUSE1", 5118);
        Play.NextDay(M.sanctuaryParent);
        Play.Click("HOUSE1/FamiliarHouse");
        Play.Click("HOUSE1/FamiliarHouse");
        // With 5118, the next day's clicks give a mineral and then a plant.
        Assert.Equal(new[] { "Mineral", "Plant" }, Play.Lying(M.sanctuaryParent).Select(i => i.type));
    }

    [Fact]
    public void TheAltarOfWishesGivesIngredientsAnOpenOrderLacksByFamiliarity()
    {
        Host.Play.OpenShop();
        // An open order for recipe 4003 is added by hand. It lacks ingredient 2011, which is what
        // the altar gives.
        GameObject order = Object.Instantiate(M.orderPrefab, M.ordersContent);
        order.GetComponent<RecipeInfo>().recipe = M.recipes.GetRecipeById(4003);
        M.activeOrders.Add(order);
        Play.DayOver();
        Host.Play.GoTo(M.covenParent);
        GameObject altar = M.covenParent.transform.Find("AltarOfWishes").gameObject;
        Play.Click(altar);
        Play.Click(altar);
        Assert.Equal(new[] { 2011 }, Play.Lying(M.covenParent).Select(i => i.id));
        Play.Click(Play.Lying(M.covenParent)[0].gameObject, 2f);
        Assert.Equal(1, Stock(2011));

        // Familiarity 50 raises the gift to two ingredients, and 100 raises it to three.
        M.totalFamiliarityLevel = 50;
        order.GetComponent<RecipeInfo>().isReady = true;
        Play.NextDay(M.covenParent);
        Play.Click(altar);
        Assert.Equal(2, Play.Lying(M.covenParent).Length);
        M.totalFamiliarityLevel = 100;
        Play.NextDay(M.covenParent);
        Play.Click(altar);
        // The coven clears yesterday's leftovers on entry, so only today's three lie there.
        Assert.Equal(3, Play.Lying(M.covenParent).Length);
    }
}
