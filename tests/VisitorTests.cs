/*
 * Drives each special visitor through its encounter in a running shop and checks the counters,
 * rewards and shop effects it leaves behind. Most tests open the shop with the spawners stopped,
 * bring in one visitor through CustomerTests.Spawn, then act on it through the shared helpers:
 * Vacuum drags the void jar, HoldOrb and ReleaseOrb move the crystal orb, and ClickZsUntilAwake
 * clicks a sleeping sheep's Zs. Rewards are read back from the customer target slots with Left,
 * and the inventory total with Stock. HoldOrb stores the orb and the pointer offset in static
 * fields that ReleaseOrb then reads, so ReleaseOrb must come after HoldOrb.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>J16: the special visitors and the random encounters.</summary>
public class VisitorTests : GameTest
{
    static GameObject Spawn(string prefabField, bool wait = true) => CustomerTests.Spawn(prefabField, wait);

    /// <summary>The shop with the spawner's timer stopped, so only the visitors a test brings come in.</summary>
    static void OpenQuietShop()
    {
        Host.Play.OpenShop();
        // Spawners are stopped after opening, so no random arrival adds coins or ingredients that
        // Left or Stock would then count.
        M.DisableSpawners();
    }

    /// <summary>Drags the void jar over the visitor's slime and waits for the pieces it took to go.</summary>
    internal static void Vacuum(GameObject visitor)
    {
        Pointer.Drag(GameObject.Find("VoidJar"), visitor.transform.position, 10);
        // The run of 1.2 seconds gives the taken pieces time to leave before callers count what
        // remains of the slime.
        Engine.Run(1.2f);
    }

    /// <summary>
    /// Sums ingredientAmount over every inventory entry, so it counts units rather than kinds:
    /// entries of 3 and 1 give 4.
    /// </summary>
    static int Stock() => M.ingredientsInInventory.Sum(i => i.GetComponent<IngredientInfo>().ingredientAmount);

    /// <summary>
    /// Gathers every T beneath all customer target slots, where a departing visitor's coins,
    /// ingredients and notes are found.
    /// </summary>
    static T[] Left<T>() where T : Component => M.customerTargetSlots.SelectMany(s => s.GetComponentsInChildren<T>()).ToArray();

    /// <summary>
    /// Set by HoldOrb and used by ReleaseOrb; it is null until HoldOrb has run once.
    /// </summary>
    static CrystalOrb orb;
    /// <summary>
    /// One pointer event serves begin-drag, drag and pointer-up, so the orb sees a single gesture
    /// and the delta set in HoldOrb is still present on release.
    /// </summary>
    static readonly PointerEventData hand = new PointerEventData(null);

    /// <summary>Picks up the crystal orb and holds it over a zone (the pointer then rests, so no more drag events come).</summary>
    static void HoldOrb(Transform zone)
    {
        orb = GameObject.Find("Crystal Orb").GetComponent<CrystalOrb>();
        orb.OnBeginDrag(hand);
        // Delta is the whole offset from the orb to the zone, so a single OnDrag call makes the
        // full move.
        hand.delta = zone.position - orb.transform.position;
        orb.OnDrag(hand);
    }

    static void ReleaseOrb()
    {
        orb.OnPointerUp(hand);
        Engine.Run(0.5f);
    }

    /// <summary>
    /// Takes the first collider-bearing child with that exact name; First throws when none matches,
    /// which fails the test.
    /// </summary>
    internal static Transform Zone(GameObject visitor, string name) => visitor.GetComponentsInChildren<BoxCollider2D>().Select(c => c.transform).First(t => t.name == name);

    /// <summary>Clicks the sheep's Zs as they float up until it wakes; returns the wake chance after each click.</summary>
    internal static List<int> ClickZsUntilAwake(SleepingGuy sheep)
    {
        var chances = new List<int>();
        // Remembers the Zs already clicked, so a Z that is still floating is not clicked a second
        // time.
        var clicked = new HashSet<SleepingGuyZ>();
        while (!sheep.didWakeUp)
        {
            SleepingGuyZ z = null;
            // Waits up to 3 seconds for a Z that has not been clicked yet and keeps it in z; a
            // timeout fails the test.
            Assert.True(Engine.RunUntil(() => (z = sheep.GetComponentsInChildren<SleepingGuyZ>().FirstOrDefault(c => !clicked.Contains(c))) != null, 3f));
            Engine.Step();
            clicked.Add(z);
            Pointer.Click(z.gameObject);
            // The chance is read after the click, so each entry is the value that click raised it
            // to.
            chances.Add(M.sleepingSheepWakeUpProbability);
        }
        return chances;
    }

    [Fact]
    public void SleepingSheepWokenByClickingItsZsRewardsOnce()
    {
        OpenQuietShop();
        SleepingGuy sheep = Spawn("sleepingGuyPrefab").GetComponent<SleepingGuy>();
        Engine.Step();
        // A fresh sheep starts at 35 percent on this difficulty.
        Assert.Equal(35, M.sleepingSheepWakeUpProbability);
        List<int> chances = ClickZsUntilAwake(sheep);
        // Each click adds 10 points, capped at 100: clicks 1, 2 and 3 give 45, 55 and 65, and a
        // seventh would give 100 rather than 105.
        Assert.Equal(Enumerable.Range(1, chances.Count).Select(n => System.Math.Min(100, 35 + 10 * n)), chances);
        sheep.WakeUp();
        Engine.Run(1.5f);
        Assert.True(sheep == null);
        // The counter is 1 after a single wake-up, so the sheep pays out once.
        Assert.Equal(1, M.numOfSheepsWokenUp);
        int[] coins = Left<CoinPile>().Select(c => c.amount).ToArray();
        IngredientInfo[] ingredients = Left<IngredientInfo>();
        // The reward is either one coin pile of 4 or 6 with no ingredient, or no coins and exactly
        // one tier-2 ingredient.
        Assert.True(coins.Length == 1 && coins[0] is 4 or 6 && ingredients.Length == 0
            || coins.Length == 0 && ingredients.Single().ingredient.Tier == 2);
    }

    [Fact]
    public void ChillVisitorsStayLongerAndTheirCountdownPausesInDialogue()
    {
        OpenQuietShop();
        M.currentDifficultyMode = "Chill";
        // Passing false skips the wait, so all three visitors start their countdowns in the same
        // frame.
        GameObject[] visitors = { Spawn("sleepingGuyPrefab", false), Spawn("fortuneTellingCustomerPrefab", false), Spawn("catInSlimePrefab", false) };
        Engine.Step();
        // In Chill mode the sheep's starting wake chance is 50 instead of 35.
        Assert.Equal(50, M.sleepingSheepWakeUpProbability);
        int[] Durations() => new[] { visitors[0].GetComponent<SleepingGuy>().leaveDuration, visitors[1].GetComponent<FortuneCustomer>().leaveDuration, visitors[2].GetComponent<CatInSlime>().leaveDuration };
        Assert.Equal(new[] { 30, 22, 22 }, Durations());
        M.isDisplayingDialogueBox = true;
        // With the dialogue box flagged as shown, 3.5 seconds pass and no countdown moves.
        Engine.Run(3.5f);
        Assert.Equal(new[] { 30, 22, 22 }, Durations());
        M.isDisplayingDialogueBox = false;
        Engine.Run(2f);
        // Two seconds without the dialogue box take 2 off each whole-second countdown.
        Assert.Equal(new[] { 28, 20, 20 }, Durations());
    }

    [Fact]
    public void CatsCleanedWithTheVoidJarBreakFreeAndRewardOrWaitToBeFed()
    {
        OpenQuietShop();
        // The vacuum upgrade is what makes each rescue add one unit straight to the inventory, as
        // checked below.
        M.isSlimeVacuum1UpgradeUsed = true;
        // Two cats, so both rolls show (with this run's seed the first waits to be fed, the second rewards).
        var fed = new List<bool>();
        for (int n = 0; n < 2; n++)
        {
            int stock = Stock(), rescued = M.numOfSlimeCatsRescued;
            GameObject cat = Spawn("catInSlimePrefab");
            Transform slime = cat.transform.GetChild(0);
            if (n == 0)
            {
                // Marking one piece as already being vacuumed makes the first pass leave exactly
                // that piece, so the cat cannot break free yet.
                slime.GetChild(0).GetComponent<SlimePiece>().isBeingVacuumed = true;
                Vacuum(cat);
                Assert.Equal(1, slime.childCount);
                Assert.False(cat.GetComponent<CatInSlime>().didBreakFree);
                slime.GetChild(0).GetComponent<SlimePiece>().isBeingVacuumed = false;
            }
            Vacuum(cat);
            // The vacuum upgrade's ingredient goes straight to the inventory.
            Assert.Equal(stock + 1, Stock());
            fed.Add(cat.GetComponent<CatInSlime>().canBeFed);
            if (fed[n])
                Assert.True(cat.transform.Find("Order").gameObject.activeSelf);
            else
            {
                // A cat that cannot be fed leaves within 2 seconds, adds one rescue and leaves one
                // tier-1 ingredient in the slots.
                Assert.True(Engine.RunUntil(() => cat == null, 2f));
                Assert.Equal(rescued + 1, M.numOfSlimeCatsRescued);
                Assert.Equal(1, Left<IngredientInfo>().Single().ingredient.Tier);
            }
        }
    }

    [Fact]
    public void HostileCatCallsForTheWandAndItsSlimeWaitsForTheHex()
    {
        OpenQuietShop();
        GameObject cat = Spawn("catInSlimeHostileVariantPrefab");
        Engine.Run(0.5f);
        // The hostile variant carries exactly one hex target, and the wand's UI effect is switched
        // on to point the player at it.
        Assert.Single(cat.GetComponentsInChildren<HexTarget>());
        Assert.True(GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffect>().enabled);
        Vacuum(cat);
        // Before the hex, vacuuming takes nothing and the slime keeps its 3 pieces.
        Assert.Equal(3, cat.transform.GetChild(0).childCount);
        // Two targets hexed with the wand turn the slime into the vacuumable kind.
        Assert.Equal(2, ThiefTests.HexWithWand(cat, () => cat.transform.Find("SlimeParentVacuumable").gameObject.activeSelf));
        Engine.Run(0.5f);
        // Once the vacuumable slime is showing, a second vacuum pass frees the cat.
        Vacuum(cat);
        Assert.True(cat.GetComponent<CatInSlime>().didBreakFree);
    }

    [Fact]
    public void MeanSpiritDrainsReputationUntilFreedAndLeavesUrnGoldAndReputation()
    {
        OpenQuietShop();
        // Day 4 and both urn upgrades are set before the spirit spawns, so the payout checked
        // below is the one those settings give.
        M.day = 4;
        M.isSpiritUrnUpgradeUsed = M.isAncientSpiritUrnUpgradeUsed = true;
        int rep = M.reputationAmount;
        GameObject spirit = Spawn("meanSpiritPrefab");
        Engine.Run(3.5f);
        // In 3.5 seconds on screen the spirit has drained some reputation.
        Assert.True(M.reputationAmount < rep);
        Vacuum(spirit);
        Assert.True(spirit.GetComponent<Spirit>().didBreakFree);
        rep = M.reputationAmount;
        Assert.True(Engine.RunUntil(() => spirit == null, 2f));
        // Freeing it gives back 2 or 3 reputation once it has left.
        Assert.Contains(M.reputationAmount - rep, new[] { 2, 3 });
        // It leaves two coin piles, of 20 and 40 gold in that order.
        Assert.Equal(new[] { 20, 40 }, Left<CoinPile>().Select(c => c.amount));
    }

    [Fact]
    public void TimeSpiritHurriesCustomersAndDarkSpiritDimsTheShopUntilFreed()
    {
        OpenQuietShop();
        M.day = 15;
        GameObject time = Spawn("timeSpiritPrefab");
        Assert.True(M.isTimeSpiritOnScreen);
        CustomerPatience patience = Spawn("customerPrefab").GetComponentInChildren<CustomerPatience>();
        Engine.Run(1f);
        // After one second with the time spirit present, the customer's patience timer lies
        // between 1.4 and 1.6.
        Assert.InRange(patience.patienceTimer, 1.4f, 1.6f);

        GameObject dark = Spawn("darkSpiritPrefab");
        Engine.Run(5f);
        CanvasGroup vignette = GameObject.Find("DarkSpiritVignette").GetComponent<CanvasGroup>();
        // Five seconds after the dark spirit arrives, the vignette is close to fully opaque.
        Assert.True(vignette.alpha > 0.9f);
        Assert.Single(dark.GetComponentsInChildren<HexTarget>());
        Vacuum(dark);
        Assert.Equal(3, dark.transform.GetChild(0).childCount);
        // One target hexed with the wand makes the slime vacuumable.
        Assert.Equal(1, ThiefTests.HexWithWand(dark, () => dark.transform.GetChild(0).GetChild(0).CompareTag("SlimePiece")));
        Vacuum(dark);
        Vacuum(time);
        // Both spirits must be gone within 3 seconds of the last vacuum.
        Assert.True(Engine.RunUntil(() => dark == null && time == null, 3f));
        Assert.True(M.didBeatDarkSpirit);
        Assert.False(M.isTimeSpiritOnScreen);
        Assert.Equal(0f, vignette.alpha);
        // Between them the two spirits leave two ingredients of type Oddity.
        Assert.Equal(2, Left<IngredientInfo>().Count(i => i.ingredient.Type == "Oddity"));
    }

    [Fact]
    public void ChainSpiritComesInItsBandAndLocksTheChestUntilFreed()
    {
        OpenQuietShop();
        M.day = 5;
        // Rolls 98 (the spirits' weight, 95-99) and 24 (past dark 10 and time 10, inside the chain spirit's 10).
        Random.InitState(56);
        // Spawns through the real spawner so the seeded rolls pick the visitor;
        // Visitors().Single() fails unless exactly one came.
        M.customerSpawner.SpawnCustomer();
        GameObject chain = CustomerTests.Visitors().Single();
        Assert.Equal("ChainSpirit(Clone)", chain.name);
        Engine.Run(1.2f);
        Assert.True(M.isChainSpiritOnScreen);
        Pointer.Click(GameObject.Find("Chest"));
        Engine.Run(0.3f);
        // While the chain spirit is on screen, clicking the chest opens no order panel.
        Assert.Null(GameObject.Find("OrderSelectionPanel(Clone)"));

        Vacuum(chain);
        Assert.True(Engine.RunUntil(() => chain == null, 2f));
        Assert.False(M.isChainSpiritOnScreen);
        // After the spirit leaves, the chest's tooltip message is empty and the chest opens again.
        Assert.Equal("", GameObject.Find("Chest").GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage);
        Pointer.Click(GameObject.Find("Chest"));
        Engine.Run(0.3f);
        Assert.NotNull(GameObject.Find("OrderSelectionPanel(Clone)"));
    }

    [Fact]
    public void WanderingFairyGivesATierTwoIngredientPerClickBehindAShield()
    {
        // Spawners stay on here because the fairy arrives on its own within the 110-second wait.
        Host.Play.OpenShop();
        M.isDreamCatcherUpgradeUsed = true;
        // This local Stock hides the class one and counts only tier-2 units.
        int Stock() => M.ingredientsInInventory.Select(i => i.GetComponent<IngredientInfo>()).Where(i => i.tier == 2).Sum(i => i.ingredientAmount);
        int stock = Stock();
        WanderingFairy fairy = null;
        Assert.True(Engine.RunUntil(() => (fairy = Object.FindObjectOfType<WanderingFairy>()) != null, 110f));
        Engine.Run(0.6f);
        // One tier-2 unit is added within 0.6 seconds of the fairy appearing, before any click.
        Assert.Equal(stock + 1, Stock());

        Pointer.Click(fairy.gameObject);
        Engine.Run(0.6f);
        Pointer.Click(fairy.gameObject);
        Engine.Run(0.6f);
        // Of two quick clicks only the first pays, and the fairy is then shielded.
        Assert.Equal(stock + 2, Stock());
        Assert.True(fairy.isShielded);
        Engine.Run(2f);
        // After two more seconds a click pays again.
        Pointer.Click(fairy.gameObject);
        Engine.Run(0.6f);
        Assert.Equal(stock + 3, Stock());
        Assert.True(Engine.RunUntil(() => fairy == null, 10f));
    }

    [Fact]
    public void MerchantSellsItsIngredientOnceForThePriceShown()
    {
        OpenQuietShop();
        GameObject merchant = Spawn("merchantPrefab");
        // The price is parsed from the offer's label, so the test buys at whatever price is shown.
        int price = int.Parse(merchant.transform.Find("Order/Offer/PriceLabel/PriceText").GetComponent<TMP_Text>().text);
        int id = merchant.transform.Find("IngredientSpawnSpot").GetChild(0).GetComponent<IngredientInfo>().id;
        int owned = Stock(id);
        Button accept = merchant.transform.Find("Order/Accept").GetComponent<Button>();

        // Gold one short of the price leaves the accept button disabled, and clicking it changes
        // neither gold nor stock.
        M.goldAmount = price - 1;
        M.UpdateGoldAmountText();
        Assert.False(accept.interactable);
        Pointer.Click(accept.gameObject);
        Assert.Equal((price - 1, owned), (M.goldAmount, Stock(id)));

        M.goldAmount = 100;
        M.UpdateGoldAmountText();
        Pointer.Click(accept.gameObject);
        // SellIngredient is called directly after the click before the totals are checked.
        merchant.GetComponent<Merchant>().SellIngredient();
        Engine.Step();
        // A purchase takes exactly the price from 100 gold and adds one unit of the offered
        // ingredient.
        Assert.Equal((100 - price, owned + 1), (M.goldAmount, Stock(id)));
        Assert.True(Engine.RunUntil(() => merchant == null, 2f));

        merchant = Spawn("merchantPrefab");
        // Rejecting a second merchant sends it away with gold unchanged.
        Pointer.Click(merchant.transform.Find("Order/Reject").gameObject);
        Assert.True(Engine.RunUntil(() => merchant == null, 2f));
        Assert.Equal(100 - price, M.goldAmount);
    }

    [Fact]
    public void PotionJunkieDrinksAnUnknownPotionAndLeavesItsRecipe()
    {
        Host.Play.OpenShop();
        M.day = 5;
        // An unknown potion brewed without an order, as a result slot leaves it: ready, shown as "?????".
        GameObject potion = Object.Instantiate(M.recipePrefab, M.ordersContent);
        // Ready and with no customer attached, like a potion a result slot leaves behind.
        potion.GetComponent<RecipeInfo>().recipe = M.recipes.GetRecipeById(4004);
        potion.GetComponent<RecipeInfo>().isReady = true;
        M.activeOrders.Add(potion);
        // With 59 seconds left on the shop timer the junkie is waited for as an arrival for up to
        // 25 seconds.
        M.shopParent.GetComponent<ShopTimer>().remainingTime = 59f;
        GameObject junkie = CustomerTests.Arrived("PotionJunkie", 25f);
        M.DisableSpawners();
        // The junkie asks for the unknown potion, so it can be handed over from the chest.
        Assert.Contains(potion, M.currentlyAskedOrders);

        CustomerTests.DragTo(CustomerTests.OpenChest().Single(), junkie);
        Assert.True(Engine.RunUntil(() => junkie == null, 4f));
        Assert.True(M.didGivePotionToJunkie);
        PotionJunkieRecipeNote note = Left<PotionJunkieRecipeNote>().Single();
        // Clicking the note the junkie left unlocks the recipe and records 4004 as discovered
        // today.
        Pointer.Click(note.gameObject);
        Engine.Run(0.6f);
        Assert.Contains("Potion of Slumber", M.unlockedPotions);
        Assert.Equal(new[] { 4004 }, M.recipesDiscoveredToday);
        // The drunk potion is removed from the active orders, and both the note and the potion are
        // destroyed.
        Assert.Empty(M.activeOrders);
        Assert.True(note == null && potion == null);
    }

    [Fact]
    public void CrystalOrbOverTheFortuneTellersBestZoneFillsTheMeterAndIsPaid()
    {
        OpenQuietShop();
        GameObject teller = Spawn("fortuneTellingCustomerPrefab");
        HoldOrb(Zone(teller, "T1"));
        // Held over the T1 zone, the orb fills the meter and the teller leaves within 6 seconds.
        Assert.True(Engine.RunUntil(() => teller == null, 6f));
        ReleaseOrb();
        // The payment is one coin pile of 10, 12 or 13.
        Assert.Contains(Left<CoinPile>().Single().amount, new[] { 10, 12, 13 });
        Assert.Equal(1, M.numOfFortunesTold);
    }

    [Fact]
    public void LowerOrbZonesFillSlowerAndAFortuneTellerLeftWaitingCostsReputation()
    {
        OpenQuietShop();
        GameObject teller = Spawn("fortuneTellingCustomerPrefab");
        FortuneCustomer fortune = teller.GetComponent<FortuneCustomer>();
        var filled = new List<float>();
        foreach (string zone in new[] { "T2", "T3" })
        {
            // The meter is reset before each zone so each reading covers only that zone's second.
            fortune.fortuneTellingTimer = 0f;
            HoldOrb(Zone(teller, zone));
            Engine.Run(1f);
            filled.Add(fortune.fortuneTellingTimer);
            ReleaseOrb();
        }
        // One second held, less the frame the orb comes in on.
        Assert.InRange(filled[0], 0.5f, 0.56f);
        // T2 fills about 0.5 per second held and T3 about 0.3, both slower than T1.
        Assert.InRange(filled[1], 0.3f, 0.34f);

        int rep = M.reputationAmount;
        Assert.True(Engine.RunUntil(() => teller == null, 17f));
        // Left waiting, the teller leaves within 17 seconds and costs 2 or 3 reputation.
        Assert.Contains(rep - M.reputationAmount, new[] { 2, 3 });
    }

    [Fact]
    public void DreamingSheepCastAwayWithTheOrbThenWakesForEightGold()
    {
        OpenQuietShop();
        SleepingGuy sheep = Spawn("sleepingGuyDreamingVariantPrefab").GetComponent<SleepingGuy>();
        Engine.Run(1.5f);
        // The dreaming variant shows no Zs until the orb has been held over it.
        Assert.Empty(sheep.GetComponentsInChildren<SleepingGuyZ>());
        HoldOrb(Zone(sheep.gameObject, "T1"));
        Engine.Run(3.5f);
        ReleaseOrb();
        // After the reading the sheep's own collider is off and its Order child is gone, leaving
        // only the Zs to click.
        Assert.False(sheep.GetComponent<BoxCollider2D>().enabled);
        Assert.True(sheep.transform.Find("Order") == null);
        ClickZsUntilAwake(sheep);
        Engine.Run(1.5f);
        // The dreaming sheep pays one pile of exactly 8 gold.
        Assert.Equal(8, Left<CoinPile>().Single().amount);
    }
}
