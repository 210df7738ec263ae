/*
 * Tests buying, placing, removing and using upgrades in the shop and the sanctuary. Spot searches
 * the shop spots, then the sanctuary placers, then the basket-and-pitchfork spots for a name.
 * OpenSpot clicks that spot's indicator, which exists only in build mode, and returns the panel's
 * entries, while Buy clicks an entry's locked indicator and waits half a unit. Place and
 * PlaceSeasonal create an upgrade prefab under the spot for its category and run a frame so its
 * Start can run. The tests then check gold, unlocked ids, the GameManager flags whose names end in
 * UpgradeUsed, availability and cooldowns over elapsed time.
 */
using System.Linq;
using StandIn;
using TwoPm.TooltipDemo;
using UnityEngine;
using Xunit;

/// <summary>J19: building upgrades in the shop and the sanctuary, and what they do.</summary>
public class UpgradeTests : GameTest
{
    /// <summary>
    /// First throws if no spot has the name; if names repeat, a shop spot is found before a
    /// sanctuary or basket spot because of the order of concatenation.
    /// </summary>
    static GameObject Spot(string category) => M.shopUpgradeSpots.Concat(M.sanctuaryUpgradePlacers).Concat(M.basketAndPitchforkUpgradeSpots).First(s => s.name == category);

    /// <summary>Clicks a spot's indicator (in build mode) and returns the upgrade panel's entries once listed.</summary>
    static UpgradeInfo[] OpenSpot(string category)
    {
        Pointer.Click(Spot(category).transform.Find("BuildableSpotIndicator(Clone)").gameObject);
        Engine.Run(0.2f);
        return GameObject.Find("UpgradeSelectionPanel(Clone)").GetComponentsInChildren<UpgradeInfo>();
    }

    static void Buy(UpgradeInfo entry)
    {
        // Buying goes through the entry's lockedIndicator, and the half-unit wait lets the
        // purchase and the panel's closing finish.
        Pointer.Click(entry.lockedIndicator);
        Engine.Run(0.5f);
    }

    [Fact]
    public void BuildingInTheSanctuaryPaysForAnUpgradeAndPlacesItInItsSpot()
    {
        Play.NewRunInSanctuary();
        Play.BuildButton();
        Assert.True(M.isBuildModeOn);
        Assert.All(M.sanctuaryUpgradePlacers, p => Assert.NotNull(p.transform.Find("BuildableSpotIndicator(Clone)")));

        UpgradeInfo[] entries = OpenSpot("STATUE1");
        // The statue spot lists 5105 to 5107, all locked; the third costs 250 gold and 150
        // reputation, and the second shows no reputation cost.
        Assert.Equal(new[] { 5105, 5106, 5107 }, entries.Select(e => e.id));
        Assert.All(entries, e => Assert.True(e.lockedIndicator.activeSelf));
        Assert.Equal("250", entries[2].lockedIndicator.GetComponentInChildren<TMPro.TMP_Text>().text);
        Assert.Equal(("150", false), (entries[2].repCost.GetComponentInChildren<TMPro.TMP_Text>().text, entries[1].repCost.activeSelf));
        Pointer.Enter(entries[0].gameObject);
        Assert.Equal("<color=white>Statue of the Acolyte</color><br>Bless.", ReactToPointer.ShownTooltip);

        Buy(entries[1]); // 120 of 100 gold: nothing
        Assert.Equal(100, M.goldAmount);
        // Buying 5105 takes gold from 100 to 40, so it costs 60.
        Buy(entries[0]);
        Assert.Equal(40, M.goldAmount);
        Assert.Contains(5105, M.unlockedUpgrades);
        Assert.Equal(1, M.numOfSanctuaryUpgradesUnlocked);
        Assert.Equal(5105, Spot("STATUE1").GetComponent<SanctuaryUpgradePlacer>().id);
        Assert.True(M.isStatueoftheAcolyteUpgradeUsed);
        Assert.NotNull(Spot("STATUE1").transform.Find("BuildFX(Clone)"));
        // A purchase closes the panel.
        Assert.Null(GameObject.Find("UpgradeSelectionPanel(Clone)"));

        Play.BuildButton();
        Assert.False(M.isBuildModeOn);
        Assert.All(M.sanctuaryUpgradePlacers, p => Assert.Null(p.transform.Find("BuildableSpotIndicator(Clone)")));
        Play.NextDay(M.sanctuaryParent);
        // After the next day, the saved sanctuary upgrades hold 5105 at index 1.
        Assert.Equal(5105, Save.instance.Game.GetSanctuaryUpgrades(null)[1]);
    }

    [Fact]
    public void BuildingInTheShopEquipsWhatIsAffordableAndTheRemoveButtonTakesItAway()
    {
        Host.Play.OpenShop();
        Play.DayOver();
        Play.BuildButton();
        UpgradeInfo[] entries = OpenSpot("ACTIVE4");
        Assert.Equal(new[] { 5038 }, entries.Select(e => e.id));
        // An inactive lockedIndicator marks an entry that is already available, here 5038 at
        // ACTIVE4.
        Assert.False(entries[0].lockedIndicator.activeSelf);
        Assert.NotNull(GameObject.Find("UpgradeSelectionPanel(Clone)").GetComponentInChildren<RemoveUpgradeButton>());

        // One panel at a time: another spot's indicator opens nothing while it is open.
        Pointer.Click(Spot("ACTIVE1").transform.Find("BuildableSpotIndicator(Clone)").gameObject);
        Engine.Run(0.2f);
        Assert.Single(Object.FindObjectsOfType<UpgradeSelectionPanel>());
        Pointer.Click(M.clickDetectorPanelShop);
        Engine.Run(0.5f);

        Assert.Equal(new[] { 5027 }, OpenSpot("WAND").Select(e => e.id));
        // The panel is still open after OpenSpot, so its entries are read again without another
        // click.
        Assert.False(OpenSpotEntries()[0].lockedIndicator.activeSelf);
        Pointer.Click(M.clickDetectorPanelShop);
        Engine.Run(0.5f);

        entries = OpenSpot("ACTIVE1");
        Assert.Equal("80", entries[0].lockedIndicator.GetComponentInChildren<TMPro.TMP_Text>().text);
        Buy(entries[0]);
        // ACTIVE1's upgrade costs 80, which leaves 20 of 100 gold.
        Assert.Equal(20, M.goldAmount);
        Assert.Equal(5022, Spot("ACTIVE1").transform.GetChild(0).GetComponent<ShopUpgradeInfo>().id);
        Assert.Equal(new[] { 5022 }, M.unlockedUpgrades);
        Assert.Equal(1, M.numOfShopUpgradesUnlocked);

        OpenSpot("ACTIVE1");
        Play.Click(GameObject.Find("UpgradeSelectionPanel(Clone)").GetComponentInChildren<RemoveUpgradeButton>().gameObject);
        // Removing takes the upgrade off its spot and closes the panel; this test does not check
        // gold after the removal.
        Assert.Null(Spot("ACTIVE1").GetComponentInChildren<ShopUpgradeInfo>());
        Assert.Null(GameObject.Find("UpgradeSelectionPanel(Clone)"));

        // With 20 gold nothing for the floor is affordable: its spot greys out and its upgrade stays locked.
        Play.BuildButton();
        // Build mode is turned off and back on before the floor indicator's colour is read.
        Play.BuildButton();
        GameObject floor = Spot("FLOOR1").transform.Find("BuildableSpotIndicator(Clone)").gameObject;
        Assert.Equal(floor.GetComponent<BuildableSpot>().cantAffordColor, floor.GetComponent<UnityEngine.UI.Image>().color);
        Pointer.Enter(floor);
        Assert.Equal("You can't afford any upgrades available for this spot", ReactToPointer.ShownTooltip);
        Assert.NotEqual(floor.GetComponent<BuildableSpot>().cantAffordColor, Spot("ACTIVE4").transform.Find("BuildableSpotIndicator(Clone)").GetComponent<UnityEngine.UI.Image>().color);
        Buy(OpenSpot("FLOOR1")[0]);
        // Gold stays at 20 and 5001 stays locked, so the purchase was refused.
        Assert.Equal(20, M.goldAmount);
        Assert.DoesNotContain(5001, M.unlockedUpgrades);
        Assert.Empty(Spot("FLOOR1").GetComponentsInChildren<ShopUpgradeInfo>());
    }

    static UpgradeInfo[] OpenSpotEntries() => GameObject.Find("UpgradeSelectionPanel(Clone)").GetComponentsInChildren<UpgradeInfo>();

    /// <summary>
    /// Counts the customer slots that hold a child.
    /// </summary>
    static int Visitors() => M.customerSpawner.customerSlots.Count(slot => slot.childCount > 0);

    [Fact]
    public void TheConchSummonsACustomerOnceUntilItsCooldownAndNotOnceTheDayIsOver()
    {
        Host.Play.OpenShop();
        // With the spawners disabled, any visitor counted can only have come from the conch.
        M.DisableSpawners();
        ShopUpgradeInfo conch = Spot("ACTIVE4").GetComponentInChildren<ShopUpgradeInfo>();
        ShopUpgradeInfo twin = Place(5039);
        Pointer.Click(conch.gameObject);
        // The second click falls within the cooldown and adds no one, so one visitor remains.
        Pointer.Click(conch.gameObject);
        Assert.Equal(1, Visitors());
        Assert.False(conch.isAvailable);
        Assert.Equal("active", conch.GetComponentInChildren<Spine.Unity.SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name);
        // The conch's cooldown timer is set to 12.
        Assert.Equal(12f, conch.cooldownIndicator.GetComponentInChildren<CooldownTimer>().cooldown);

        // The day over (clock at 0, build mode on), the twin conch calls no one.
        Play.DayOver();
        Pointer.Click(GameObject.Find("BuildButton"));
        Pointer.Click(twin.gameObject);
        // Once the day is over and build mode is on, the twin conch stays available after its
        // click, and the visitor count is still 1.
        Assert.True(M.isBuildModeOn && twin.isAvailable);
        Assert.Equal(1, Visitors());
    }

    /// <summary>An upgrade in its spot, as ShopTimer.Start places a saved one.</summary>
    static ShopUpgradeInfo Place(int id)
    {
        ShopUpgrade row = M.shopUpgrades.GetShopUpgradeById(id);
        // The prefab is parented to the spot named by the row's Category. shopUpgrade is assigned
        // in the same frame, before the step, so the component's Start already sees it.
        var upgrade = Object.Instantiate(M.shopUpgradePrefab, Spot(row.Category).transform).GetComponent<ShopUpgradeInfo>();
        upgrade.shopUpgrade = row;
        Engine.Step();
        return upgrade;
    }

    [Fact]
    public void ActiveUpgradesHexAThiefCalmCustomersAndDoubleTipsForTheirTimesAndCoolDown()
    {
        Host.Play.OpenShop();
        M.DisableSpawners();
        ShopUpgradeInfo[] upgrades = new[] { 5022, 5023, 5025, 5033 }.Select(Place).ToArray();
        // A thief is placed in slot 0 so the hexing upgrade has a target.
        Object.Instantiate(M.customerSpawner.thiefPrefab, M.customerSpawner.customerSlots[0]);
        Engine.Step();
        foreach (ShopUpgradeInfo upgrade in upgrades)
            Pointer.Click(upgrade.gameObject);
        Engine.Step();
        Assert.Equal(1, M.numOfThievesHexed);
        Assert.True(M.isDreamyPerfumeUpgradeUsed && M.isCatnipUpgradeUsed);
        Assert.All(upgrades, u => Assert.False(u.isAvailable));

        // Elapsed time: at 6.1 the perfume flag has dropped but catnip holds; at 30.1 catnip is
        // off; at 40.6 only the fourth upgrade is available again; at 60.6 the first one is too.
        Engine.Run(6.1f);
        Assert.False(M.isDreamyPerfumeUpgradeUsed);
        Assert.True(M.isCatnipUpgradeUsed);
        Engine.Run(24f);
        Assert.False(M.isCatnipUpgradeUsed);
        Engine.Run(10.5f);
        Assert.Equal(new[] { false, false, false, true }, upgrades.Select(u => u.isAvailable));
        Engine.Run(20f);
        Assert.Equal(new[] { true, false, false, true }, upgrades.Select(u => u.isAvailable));
    }

    /// <summary>
    /// Reads each public GameManager field whose name ends in UpgradeUsed as a bool, giving a
    /// snapshot to compare before and after a build.
    /// </summary>
    static bool[] Flags() => typeof(GameManager).GetFields().Where(f => f.Name.EndsWith("UpgradeUsed")).Select(f => (bool)f.GetValue(M)).ToArray();

    [Fact]
    public void AnUpgradeSetsTheFlagNamedAfterItWhileItStands()
    {
        Host.Play.OpenShop();
        ShopUpgradeInfo vacuum = Place(5012);
        Assert.True(M.isSlimeVacuum2UpgradeUsed);
        Object.Destroy(vacuum.gameObject);
        // Object.Destroy takes effect at the end of the frame, so a step is needed before the flag
        // is cleared.
        Engine.Step();
        Assert.False(M.isSlimeVacuum2UpgradeUsed);

        Play.DayOver();
        Host.Play.GoTo(M.sanctuaryParent);
        Play.BuildButton();
        Buy(OpenSpot("FARMING1")[0]);
        Assert.True(M.isPitchforkUpgradeUsed);
        Assert.Equal(5108, Spot("FARMING1").transform.GetChild(0).GetComponent<SanctuaryUpgradeInfo>().id);
        Pointer.Click(OpenSpot("FARMING1")[0].gameObject);
        Engine.Run(0.5f);
        // Clicking the already built entry costs nothing: gold stays at 60 and FARMING1 keeps a
        // single upgrade.
        Assert.Equal(60, M.goldAmount);
        Assert.Single(Spot("FARMING1").GetComponentsInChildren<SanctuaryUpgradeInfo>());

        // No flag is named after the pumpkin: building it changes none.
        bool[] flags = Flags();
        Buy(OpenSpot("HALLOWEEN1")[0]);
        // The pumpkin costs 50, taking gold from 60 to 10.
        Assert.Equal(10, M.goldAmount);
        Assert.Equal(flags, Flags());
        Assert.Equal(5128, Spot("HALLOWEEN1").transform.GetChild(0).GetComponent<SanctuaryUpgradeInfo>().id);
    }

    /// <summary>A seasonal upgrade in its spot, as ShopTimer.Start places a saved one.</summary>
    static GameObject PlaceSeasonal(int id)
    {
        SanctuaryUpgrade row = M.sanctuaryUpgrades.GetSanctuaryUpgradeById(id);
        GameObject upgrade = Object.Instantiate(M.sanctuaryUpgradePrefab, Spot(row.Category).transform);
        upgrade.GetComponent<SanctuaryUpgradeInfo>().sanctuaryUpgrade = row;
        Engine.Step();
        return upgrade;
    }

    [Fact]
    public void TheSeasonalUpgradesGiveAndConvertOnceADay()
    {
        Play.NewRunInSanctuary();
        GameObject pumpkin = PlaceSeasonal(5128), bat = PlaceSeasonal(5129), coffin = PlaceSeasonal(5130);
        Play.Click(pumpkin);
        Play.Click(pumpkin);
        // After two clicks, gold is 102 and only one Plant lies in the sanctuary.
        Assert.Equal(102, M.goldAmount);
        Assert.Equal(new[] { "Plant" }, Play.Lying(M.sanctuaryParent).Select(i => i.type));
        Play.Click(Play.Lying(M.sanctuaryParent)[0].gameObject, 2f);

        Play.Click(bat);
        // Clicking the bat with no 2017 in stock leaves its last-interacted day at 0.
        Assert.Equal(0, M.sleepingBatLastInteractedDay);
        M.AddIngredientToInventory(2017, 1);
        Engine.Step();
        Play.Click(bat);
        Play.Click(bat);
        // With one 2017 added, the two clicks use it up, set the day to 1 and drop a single 2029.
        Assert.Equal((0, 1), (Stock(2017), M.sleepingBatLastInteractedDay));
        IngredientInfo diamond = Play.Lying(M.sanctuaryParent).Single();
        Assert.Equal(2029, diamond.id);
        Play.Click(diamond.gameObject, 2f);

        Play.Click(coffin, 1.5f);
        // The coffin turns the collected 2029 into five 2031 items lying in the sanctuary.
        Assert.Equal(0, Stock(2029));
        Assert.Equal(Enumerable.Repeat(2031, 5), Play.Lying(M.sanctuaryParent).Select(i => i.id));
    }

    [Fact]
    public void TheShopsPerfumeAndCatnipWorkOnceAVisitAndADisabledPerfumeLeavesItsFlagOn()
    {
        Host.Play.OpenShop();
        M.DisableSpawners();
        GameObject perfume = GameObject.Find("DreamyPerfume"), catnip = GameObject.Find("Catnip");
        Pointer.Click(catnip);
        Pointer.Click(perfume);
        Engine.Run(6.1f);
        Assert.False(M.isDreamyPerfumeUpgradeUsed);
        Assert.True(M.isCatnipUpgradeUsed);
        Pointer.Click(perfume);
        Engine.Step();
        // A second perfume click during the same visit leaves its flag off.
        Assert.False(M.isDreamyPerfumeUpgradeUsed);
        Engine.Run(24f);
        Assert.False(M.isCatnipUpgradeUsed);

        Play.DayOver();
        Host.Play.GoTo(M.sanctuaryParent);
        Host.Play.GoTo(M.shopParent);
        M.DisableSpawners();
        Pointer.Click(perfume);
        Engine.Step();
        // After a new day and a return to the shop, the perfume works again, and its flag stays on
        // through 7 units in the sanctuary.
        Assert.True(M.isDreamyPerfumeUpgradeUsed);
        Host.Play.GoTo(M.sanctuaryParent);
        Engine.Run(7f);
        Assert.True(M.isDreamyPerfumeUpgradeUsed);
    }

    [Fact]
    public void TheLanternsFlagLastsWhileInTheSanctuaryAndStationDecorationsShowTheirUnlockable()
    {
        Host.Play.OpenShop();
        Play.DayOver();
        Play.Built("LANTERN1", 5123);
        Host.Play.GoTo(M.sanctuaryParent);
        Assert.True(M.isGoldstoneUpgradeUsed);
        Pointer.Enter(Play.At("LANTERN1/Lantern"));
        Assert.Equal("<color=white>Goldstone</color><br>Sale.", ReactToPointer.ShownTooltip);
        Host.Play.GoTo(M.craftingStationParent);
        // The goldstone flag is on in the sanctuary and off at the crafting station.
        Assert.False(M.isGoldstoneUpgradeUsed);

        UnlockablesManager.Instance.UnlockUnlockable(100402);
        GameObject trinket = M.craftingStationParent.transform.Find("Unlockable100402").gameObject;
        trinket.SetActive(true);
        Engine.Step();
        Pointer.Enter(trinket);
        Assert.Equal("<color=white>Trinket</color><br>Fern", ReactToPointer.ShownTooltip);
        // With isBrewingPotion set, the keepsake's tooltip is empty, while the trinket's tooltip
        // above named its unlockable.
        M.isBrewingPotion = true;
        GameObject keepsake = M.craftingStationParent.transform.Find("Unlockable100302").gameObject;
        keepsake.SetActive(true);
        Engine.Step();
        Pointer.Enter(keepsake);
        Assert.Equal("", ReactToPointer.ShownTooltip);
    }

    [Fact]
    public void InTheDemoShopSpotsWithoutDemoUpgradesGreyOutAndTheSanctuaryShowsTheLock()
    {
        Host.Boot.Setup(DataFolder, "1.0.0-demo");
        Host.Play.OpenShop();
        Play.DayOver();
        Play.BuildButton();
        UnityEngine.UI.Image Indicator(string category) => Spot(category).transform.Find("BuildableSpotIndicator(Clone)").GetComponent<UnityEngine.UI.Image>();
        Color grey = Indicator("FLOOR2").GetComponent<BuildableSpot>().cantAffordColor;
        // In the demo, FLOOR2's indicator takes the cantAffordColor while FLOOR1's does not.
        Assert.Equal(grey, Indicator("FLOOR2").color);
        Assert.NotEqual(grey, Indicator("FLOOR1").color);

        Play.BuildButton();
        Host.Play.GoTo(M.sanctuaryParent);
        Play.BuildButton();
        // In the sanctuary, the demo lock panel is fully visible and the build button stays
        // interactable.
        Assert.Equal(1f, GameObject.Find("LockedInDemoPanel").GetComponent<CanvasGroup>().alpha);
        Assert.True(GameObject.Find("BuildButton").GetComponent<UnityEngine.UI.Button>().interactable);
    }
}
