/*
 * Exercises the sanctuary altar through two panels. The offering panel lists inventory ingredients
 * and trades one for gold or reputation. The ritual panel activates a ritual from one of three
 * families and moves the affiliation levels and neglect counters on GameManager. EnterSanctuary
 * applies a caller's state change after the run starts and before the walk, so those values are in
 * place on entry. Day rules are tested by bumping M.day or calling Play.NextDay.
 */
using System;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J22: the altar in the sanctuary: offerings, the ritual choice and the daily reset.</summary>
public class RitualTests : GameTest
{
    static GameObject Sanctuary => M.sanctuaryParent;

    /// <summary>
    /// Null whenever the offering panel is closed; the tests use this to show it did not open.
    /// </summary>
    static GameObject OfferingPanel => GameObject.Find("AltarIngredientSelectionPanel(Clone)");

    /// <summary>
    /// Holder of the active ritual's card; empty after a day change.
    /// </summary>
    static Transform ActiveRitual => GameObject.Find("ActiveRitualParent").transform;

    /// <summary>A new run (starter ingredients, no customers called yet), the run's state, then the walk to the sanctuary.</summary>
    static void EnterSanctuary(Action state = null)
    {
        Host.Play.OpenShop(difficulty: null);
        // Runs once the run exists and before the walk, so the sanctuary sees the changed state on
        // entry.
        state?.Invoke();
        Host.Play.GoTo(Sanctuary);
        Engine.Step();
    }

    static void ClickAltar()
    {
        Pointer.Click(GameObject.Find("Altar"));
        // Half a second lets the offering panel spawn.
        Engine.Run(0.5f);
    }

    /// <summary>
    /// The offering card for one ingredient id; Single fails if there are none or several.
    /// </summary>
    static Transform Card(int id) => OfferingPanel.GetComponentsInChildren<IngredientInfo>().Single(i => i.id == id).transform;

    [Fact]
    public void AnOfferingGivesUpAnIngredientForGoldOrReputation()
    {
        EnterSanctuary(() => M.isAltaroftheYoungOnesUpgradeUsed = true);
        ClickAltar();
        // One card per inventory ingredient.
        Assert.Equal(M.ingredientsInInventory.Count, OfferingPanel.GetComponentsInChildren<IngredientInfo>().Length);
        int gold = M.goldAmount, rep = M.reputationAmount, roses = Stock(2001);
        IngredientInfo rose = Card(2001).GetComponent<IngredientInfo>();

        Pointer.Click(rose.gameObject);
        Engine.Run(1f);

        Assert.Equal(roses - 1, Stock(2001));
        Assert.Null(OfferingPanel);
        Assert.Equal(M.day, M.altarLastInteractedDay);
        // The outcome is a random pick, so either result passes. Gold rises by twice the rose's
        // price with reputation unchanged (a price of 3 gives +6), or reputation rises by its tier
        // with gold unchanged.
        Assert.True(M.goldAmount == gold + 2 * rose.price && M.reputationAmount == rep
            || M.goldAmount == gold && M.reputationAmount == rep + rose.tier);
    }

    [Fact]
    public void TabsShowOneTypeAndTheAltarOpensNeitherInBuildModeNorTwiceADay()
    {
        EnterSanctuary();
        ClickAltar();
        // The panel opens on the plant tab: plant cards at scale one, mineral cards at scale zero.
        Assert.Equal(Vector3.one, Card(2001).localScale);
        Assert.Equal(Vector3.zero, Card(2012).localScale);

        Pointer.Click(OfferingPanel.transform.Find("AltarIngredientSelectionPanel/MineralButton").gameObject);
        Assert.Equal(Vector3.zero, Card(2001).localScale);
        // Hidden cards are shrunk to zero and dropped from the layout, so they take no space.
        Assert.True(Card(2001).GetComponent<LayoutElement>().ignoreLayout);
        Assert.Equal(Vector3.one, Card(2012).localScale);
        Assert.Equal("Mineral", M.currentAltarIngredientSelectionPanelTab);

        // An offering uses up today's visit, so the altar opens no panel again that day.
        Pointer.Click(Card(2012).gameObject);
        Engine.Run(1f);
        ClickAltar();
        Assert.Null(OfferingPanel);

        // On the next day build mode still blocks the altar; turning it off lets the panel open.
        M.day++;
        M.isBuildModeOn = true;
        ClickAltar();
        Assert.Null(OfferingPanel);
        M.isBuildModeOn = false;
        ClickAltar();
        Assert.NotNull(OfferingPanel);
    }

    [Fact]
    public void AMainRitualPicksABoostOfItsFamilyAndRaisesItsAffiliation()
    {
        EnterSanctuary(() => M.balanceAffiliationLevel = 2);
        Pointer.Click(GameObject.Find("RitualsButton"));
        Engine.Step();
        RitualInfo[] rituals = GameObject.Find("RitualSelectionPanel").GetComponentsInChildren<RitualInfo>();
        // The cards are 6001, 6002 and 6003 in that order. The second is the balance family's, and
        // its two green crystals match the balance level of 2.
        Assert.Equal(new[] { 6001, 6002, 6003 }, rituals.Select(r => r.id));
        Assert.Equal(2, rituals[1].transform.Find("Crystals").GetComponentsInChildren<Image>().Count(c => c.color == Color.green));

        Pointer.Click(rituals[1].gameObject);
        Engine.Run(1f);

        // The active id starts with 62: a boost from the balance family, not 6002 itself.
        Assert.StartsWith("62", M.activeRitualId.ToString());
        Assert.Equal(3, M.balanceAffiliationLevel);
        Assert.Equal(1, M.numOfBalanceRitualsPerformed);
        // Choosing balance resets its neglect count to 0 and adds a day to the other two, which go
        // from 0 to 1.
        Assert.Equal((1, 0, 1), (M.numOfConsecutiveDaysWithoutChaosRitual, M.numOfConsecutiveDaysWithoutBalanceRitual, M.numOfConsecutiveDaysWithoutOrderRitual));
        Assert.True(GameObject.Find("Altar").GetComponent<Altar>().didSelectRitualToday);
        Assert.Null(GameObject.Find("RitualSelectionPanel"));
        Assert.Equal(M.activeRitualId, ActiveRitual.GetChild(0).GetComponent<RitualInfo>().id);
    }

    [Fact]
    public void ChaosStaysAtSevenAndOpenPursesMovesATenthOfTheReputation()
    {
        EnterSanctuary(() =>
        {
            M.chaosAffiliationLevel = 7;
            M.reputationAmount = 95;
        });
        Pointer.Click(GameObject.Find("RitualsButton"));
        Engine.Step();
        int gold = M.goldAmount;

        // This seed draws Open Purses (6102) and its reputation-to-gold half.
        UnityEngine.Random.InitState(1);
        Pointer.Click(GameObject.Find("RitualSelectionPanel").transform.GetChild(0).gameObject);
        Engine.Run(1f);

        Assert.Equal(6102, M.activeRitualId);
        Assert.Equal(7, M.chaosAffiliationLevel);
        // A tenth of 95 in whole numbers is 9, so reputation drops to 95 - 9 = 86 and gold rises
        // by 9. Chaos stays at 7 instead of rising.
        Assert.Equal(86, M.reputationAmount);
        Assert.Equal(gold + 9, M.goldAmount);
    }

    [Fact]
    public void TheRitualChoiceOpensOnceADayAndNeglectOfExactlyThreeDaysLowersAnAffiliation()
    {
        EnterSanctuary(() =>
        {
            (M.chaosAffiliationLevel, M.balanceAffiliationLevel) = (3, 3);
            M.numOfConsecutiveDaysWithoutBalanceRitual = 4;
        });
        // Each day picks the third card, an order ritual whose id starts with 63. A second click
        // the same day opens nothing.
        for (int day = 1; day <= 3; day++)
        {
            Pointer.Click(GameObject.Find("RitualsButton"));
            Engine.Step();
            Pointer.Click(GameObject.Find("RitualSelectionPanel").transform.GetChild(2).gameObject);
            Engine.Run(1f);
            Assert.StartsWith("63", M.activeRitualId.ToString());
            Pointer.Click(GameObject.Find("RitualsButton"));
            Engine.Step();
            Assert.Null(GameObject.Find("RitualSelectionPanel"));
            Play.NextDay(Sanctuary);
            Engine.Step();
            // The day change clears the active ritual, both its id and its card.
            Assert.Equal(0, M.activeRitualId);
            Assert.Equal(0, ActiveRitual.childCount);
        }

        Assert.Equal(4, M.day);
        // Chaos's count goes 1, 2, 3; at exactly 3 its level drops from 3 to 2 and the count
        // restarts at 0. Balance goes 5, 6, 7, never equal to 3, so its level stays 3. Order was
        // chosen every day, so its count is 0.
        Assert.Equal((2, 3, 3), (M.chaosAffiliationLevel, M.balanceAffiliationLevel, M.orderAffiliationLevel));
        Assert.Equal((0, 7, 0), (M.numOfConsecutiveDaysWithoutChaosRitual, M.numOfConsecutiveDaysWithoutBalanceRitual, M.numOfConsecutiveDaysWithoutOrderRitual));
    }

    [Fact]
    public void TheDemoShowsOnlyTheLockedMessage()
    {
        Host.Boot.Setup(DataFolder, "1.0.0-demo");
        EnterSanctuary();
        ClickAltar();
        Pointer.Click(GameObject.Find("RitualsButton"));
        Engine.Step();
        Assert.Null(OfferingPanel);
        Assert.Null(GameObject.Find("RitualSelectionPanel"));
        // In the demo neither the offering panel nor the ritual choice opens; the locked message
        // shows instead.
        Assert.Equal("Rituals are locked in demo!", GameObject.Find("RitualsAreLockedMessageSpawnPoint").GetComponentInChildren<TMP_Text>().text);
    }
}
