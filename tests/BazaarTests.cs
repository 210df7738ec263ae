/*
 * Walks a fresh run into the bazaar and checks its twelve stall slots. An open slot's first child
 * is an IngredientInfo card; a locked slot's first child shows the reputation it needs and has no
 * card. State that shapes the stalls (day, reputation, ritual, a sanctuary upgrade) goes in
 * through EnterBazaar before the walk, because the stalls fill only after arriving. Expected
 * prices are worked out with Off from each ingredient's list price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>J20: the bazaar's daily stalls, restocks and purchases.</summary>
public class BazaarTests : GameTest
{
    static BazaarManager Bazaar => M.bazaarParent.GetComponent<BazaarManager>();

    static IngredientInfo Stall(int slot) => Bazaar.bazaarSlots[slot].GetChild(0).GetComponent<IngredientInfo>();

    /// <summary>
    /// Stall returns null for a locked slot, so this keeps only open stalls.
    /// </summary>
    static IEnumerable<IngredientInfo> Stalls => Bazaar.bazaarSlots.Select(s => s.GetChild(0).GetComponent<IngredientInfo>()).Where(i => i != null);

    static SanctuaryUpgrade Upgrade(string name) => M.sanctuaryUpgrades.sanctuaryUpgrades.Find(u => u.Name == name);

    /// <summary>An upgrade built in the sanctuary's basket spot: the spot's first child.</summary>
    static void BuildBasket(string name)
    {
        var basket = new GameObject(name);
        basket.transform.SetParent(M.basketSpot.transform);
        basket.AddComponent<SanctuaryUpgradeInfo>().sanctuaryUpgrade = Upgrade(name);
    }

    /// <summary>A new run (no customers called yet), the run's state, then the walk to the bazaar; the stalls fill over the first frames.</summary>
    static void EnterBazaar(Action state = null)
    {
        Host.Play.OpenShop(difficulty: null);
        // The state runs after the run opens but before the walk, so it is in place when the
        // stalls fill; half a second lets them fill.
        state?.Invoke();
        Host.Play.GoTo(M.bazaarParent);
        Engine.Run(0.5f);
    }

    static void Restock() => Pointer.Click(GameObject.Find("BazaarRestockButton"));

    /// <summary>
    /// Gives label text such as "- 10%", or an empty string when the stall has no discount.
    /// </summary>
    static string Discount(IngredientInfo i) => i.discountLabel.activeSelf ? i.discountLabel.GetComponentInChildren<TMP_Text>().text : "";

    /// <summary>
    /// Example: price 37 at 25% gives floor(37 - 9.25) = 27.
    /// </summary>
    static int Off(int price, float percentage) => Mathf.FloorToInt(price - price * (percentage / 100));

    [Fact]
    public void BuyingAStallItemCostsItsPriceAndAddsItToTheInventory()
    {
        EnterBazaar();
        IngredientInfo item = Stall(0);
        int gold = M.goldAmount, price = item.price, before = Stock(item.id);
        Assert.Equal(item.ingredient.Price, price);

        Pointer.Click(item.gameObject);
        Engine.Run(1f);

        Assert.Equal(gold - price, M.goldAmount);
        Assert.Equal(before + 1, Stock(item.id));
        Assert.True(M.didBuySomethingFromBazaar);
        // The bought card leaves its slot empty.
        Assert.Equal(0, Bazaar.bazaarSlots[0].childCount);
    }

    [Fact]
    public void PurchasesDoubleWithTheDuplicatingBasketRefundHalfUnderAshFallAndNeedTheGold()
    {
        EnterBazaar(() =>
        {
            BuildBasket("Duplicating Basket");
            M.activeRitualId = 6203;
        });
        IngredientInfo first = Stall(0), second = Stall(4);
        int gold = M.goldAmount, stock = Stock(first.id);

        Pointer.Click(first.gameObject);
        Engine.Run(1f);
        // Half the price, cut by integer division, comes back; at price 15 that is 15 / 2 = 7, for
        // a net cost of 8. The single click adds two to stock.
        Assert.Equal(gold - first.price + first.price / 2, M.goldAmount);
        Assert.Equal(stock + 2, Stock(first.id));

        stock = Stock(second.id);
        Pointer.Click(second.gameObject);
        Engine.Run(1f);
        // The second purchase adds just one, so here the doubling covers only the first buy.
        Assert.Equal(stock + 1, Stock(second.id));

        // Too little gold: the card stays and nothing is paid.
        IngredientInfo third = Stall(5);
        M.goldAmount = third.price - 1;
        Pointer.Click(third.gameObject);
        Engine.Run(1f);
        Assert.Equal(third.price - 1, M.goldAmount);
        Assert.False(third.isBought);
        Assert.Same(third, Stall(5));
    }

    [Fact]
    public void RestocksCostMoreEachTimeAndNeedTheGold()
    {
        EnterBazaar();
        var paid = new List<int>();
        for (int i = 0; i < 5; i++)
        {
            int gold = M.goldAmount;
            IngredientInfo old = Stall(0);
            Restock();
            Engine.Run(0.5f);
            paid.Add(gold - M.goldAmount);
            Assert.NotSame(old, Stall(0));
        }
        // Each restock costs 5 more than the last, capped at 20, and the label then shows 20.
        Assert.Equal(new[] { 5, 10, 15, 20, 20 }, paid);
        Assert.Equal("20", Bazaar.restockCostText.text);

        // One gold short of the 20 restock: nothing is paid and the stalls stay.
        M.goldAmount = 19;
        IngredientInfo kept = Stall(0);
        Restock();
        Engine.Run(0.5f);
        Assert.Equal(19, M.goldAmount);
        Assert.Same(kept, Stall(0));
    }

    [Fact]
    public void AStrawBasketMakesEachRestockFiveCheaper()
    {
        EnterBazaar(() => BuildBasket("Straw Basket"));
        var paid = new List<int>();
        for (int i = 0; i < 5; i++)
        {
            int gold = M.goldAmount;
            Restock();
            Engine.Run(0.5f);
            paid.Add(gold - M.goldAmount);
        }
        // Each cost is 5 below the plain series 5, 10, 15, 20, 20, and the first restock is free.
        Assert.Equal(new[] { 0, 5, 10, 15, 15 }, paid);
    }

    [Fact]
    public void StallsBelowTheirReputationAreLocked()
    {
        EnterBazaar();
        // These five locked slots show the reputation each needs, which leaves 7 of the 12 slots
        // holding cards.
        int[] locked = { 3, 7, 9, 10, 11 };
        Assert.Equal(new[] { "60", "80", "100", "150", "200" },
            locked.Select(i => Bazaar.bazaarSlots[i].GetChild(0).GetComponentInChildren<TMP_Text>().text));
        Assert.All(locked, i => Assert.Null(Stall(i)));
        Assert.Equal(7, Stalls.Count());

        M.reputationAmount = 200;
        Restock();
        Engine.Run(0.5f);
        // At reputation 200 a restock opens all twelve slots, and the last is tier 3.
        Assert.Equal(12, Stalls.Count());
        Assert.Equal(3, Stall(11).tier);
    }

    [Fact]
    public void EvenDaysDiscountThreeStalls()
    {
        // Every stall open, so the three picks all land on cards.
        EnterBazaar(() =>
        {
            M.day = 2;
            M.reputationAmount = 200;
        });
        Assert.Equal(new[] { "- 10%", "- 20%", "- 30%" }, Stalls.Select(Discount).Where(d => d != "").OrderBy(d => d));
        foreach (IngredientInfo stall in Stalls)
            Assert.Equal(Discount(stall) == "" ? stall.ingredient.Price : Off(stall.ingredient.Price, float.Parse(Discount(stall)[2..^1])), stall.price);
    }

    [Fact]
    public void GoldstoneTakesFiveOffEveryStallAndFiveMoreOnEvenDays()
    {
        EnterBazaar(() =>
        {
            M.day = 2;
            M.reputationAmount = 200;
            M.lanternSpot.GetComponent<SanctuaryUpgradePlacer>().sanctuaryUpgrade = Upgrade("Goldstone");
        });
        // All twelve stalls are labelled: nine show only the 5%, and three show the day's discount
        // plus 5.
        Assert.Equal(new[] { "- 15%", "- 25%", "- 35%" }.Concat(Enumerable.Repeat("- 5%", 9)), Stalls.Select(Discount).OrderBy(d => d));
        // Discounts compound on the already reduced price.
        foreach (IngredientInfo stall in Stalls)
        {
            // Example: list price 40 gives Off(40, 5) = 38; a "- 15%" label then gives Off(38, 15)
            // = floor(38 - 5.7) = 32.
            int price = Off(stall.ingredient.Price, 5);
            Assert.Equal(Discount(stall) == "- 5%" ? price : Off(price, float.Parse(Discount(stall)[2..^1])), stall.price);
        }
    }

    [Fact]
    public void StarstoneTakesAQuarterOffOneStall()
    {
        EnterBazaar(() => M.lanternSpot.GetComponent<SanctuaryUpgradePlacer>().sanctuaryUpgrade = Upgrade("Starstone"));
        // Exactly one stall may carry a label.
        IngredientInfo stall = Assert.Single(Stalls, s => Discount(s) != "");
        Assert.Equal("- 25%", Discount(stall));
        Assert.Equal(Off(stall.ingredient.Price, 25), stall.price);
    }
}
