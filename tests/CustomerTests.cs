/*
 * Tests the shop counter. Visitors come from the customer spawner into its slots, and helpers find
 * them, wait for their order bubble, accept offers, open the chest of deliverable orders and drag
 * cards onto visitors. Most tests let the engine run until the spawner produces the wanted
 * visitor, then drive it with clicks and drags and check reputation, gold, coin piles, active
 * orders and notices on the game manager. Spawn skips the spawner's timing by calling
 * SpawnCustomerWithType with a prefab that it reads from a named spawner field.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>J07: customers at the counter, their orders, the chest and delivery.</summary>
public class CustomerTests : GameTest
{
    /// <summary>The visitors in the counter slots.</summary>
    internal static GameObject[] Visitors() => M.customerSpawner.customerSlots.Where(s => s.childCount > 0).Select(s => s.GetChild(0).gameObject).ToArray();

    /// <summary>Runs until a visitor of that prefab has arrived and shows its bubble.</summary>
    internal static GameObject Arrived(string prefab, float seconds = 30f)
    {
        GameObject found = null;
        // The assignment inside the predicate keeps the match. A visitor counts as arrived only
        // when its Order bubble's CanvasGroup alpha is exactly 1; if none arrives in time, the
        // assertion fails with the prefab's name.
        Assert.True(Engine.RunUntil(() => (found = Visitors().FirstOrDefault(v => v.name == prefab + "(Clone)"
            && v.transform.Find("Order").GetComponent<CanvasGroup>().alpha == 1f)) != null, seconds), prefab + " never arrived");
        return found;
    }

    /// <summary>Accepts the next customer's offer and picks up the note it leaves: the new active order.</summary>
    static RecipeInfo TakeOrder()
    {
        GameObject customer = Arrived("Customer");
        Pointer.Click(customer.transform.Find("Order/Accept").gameObject);
        Engine.Run(0.6f);
        // Accepting leaves an OrderNote, and clicking it moves the order into activeOrders; the
        // newest entry is returned.
        Pointer.Click(Object.FindObjectOfType<OrderNote>().gameObject);
        Engine.Run(0.6f);
        return M.activeOrders.Last().GetComponent<RecipeInfo>();
    }

    /// <summary>Opens the chest and returns the cards of the asked orders.</summary>
    internal static RecipeInfo[] OpenChest()
    {
        Pointer.Click(GameObject.Find("Chest"));
        Engine.Run(0.3f);
        // The order cards are the RecipeInfo components under the spawned selection panel.
        return GameObject.Find("OrderSelectionPanel(Clone)/OrderSelectionPanel").GetComponentsInChildren<RecipeInfo>();
    }

    /// <summary>
    /// The card is dragged to the visitor's position in 8 steps.
    /// </summary>
    internal static void DragTo(Component card, GameObject visitor) => Pointer.Drag(card.gameObject, visitor.transform.position, 8);

    [Fact]
    public void AcceptedOfferBecomesAnActiveOrderWhenItsNoteIsPickedUp()
    {
        Host.Play.OpenShop();
        GameObject customer = Arrived("Customer");
        RecipeInfo offer = customer.transform.Find("Order").GetChild(1).GetComponent<RecipeInfo>();
        // The offered deadline is expected to lie between 1 and the recipe's MaxIngredientTier
        // plus 3.
        Assert.InRange(offer.daysLeft, 1, offer.recipe.MaxIngredientTier + 3);
        Assert.Equal(offer.goldOffered.ToString(), customer.GetComponent<Customer>().goldText.text);
        string portrait = customer.GetComponent<Image>().sprite.name;

        Pointer.Click(customer.transform.Find("Order/Accept").gameObject);
        Engine.Run(0.6f);
        Assert.True(customer == null);
        // Accepting destroys the customer and frees its portrait from currentCustomerSpriteNames.
        Assert.DoesNotContain(portrait, M.currentCustomerSpriteNames);
        Pointer.Click(Object.FindObjectOfType<OrderNote>().gameObject);
        Engine.Run(0.6f);

        RecipeInfo order = Assert.Single(M.activeOrders).GetComponent<RecipeInfo>();
        // The order copies the offer's id, days and gold, and orderedBy holds the portrait's
        // sprite name.
        Assert.Equal((offer.id, offer.daysLeft, offer.goldOffered, portrait), (order.id, order.daysLeft, order.goldOffered, order.orderedBy));
        // uniqueOrderId counts up from 1 with each order taken.
        Assert.Equal(1, order.uniqueOrderId);
        Assert.Equal(2, TakeOrder().uniqueOrderId);
        Assert.Null(Object.FindObjectOfType<OrderNote>());
    }

    [Fact]
    public void ADayAtSeventyReputationWithNoWitchUnlockedRunsToItsEnd()
    {
        Host.Play.OpenShop();
        Host.Play.ConfirmCustomization();
        M.reputationAmount = 70;
        // Runs up to 240 s until the ShopTimer's map button is active, which ends the day at 70
        // reputation.
        Assert.True(Engine.RunUntil(() => M.shopParent.GetComponent<ShopTimer>().mapButton.activeSelf, 240f));
        // The witch share came: the basic witch, the only one at hand.
        Assert.True(M.didShowWitchNotification);
    }

    [Fact]
    public void RejectedCustomerLeavesWithoutAnOrder()
    {
        Host.Play.OpenShop();
        GameObject customer = Arrived("Customer");
        Pointer.Click(customer.transform.Find("Order/Reject").gameObject);
        Engine.Run(0.5f);
        Assert.True(customer == null);
        // Rejecting frees the sprite list, leaves no note and adds no order.
        Assert.Empty(M.currentCustomerSprites);
        Assert.Null(Object.FindObjectOfType<OrderNote>());
        Assert.Empty(M.activeOrders);
    }

    [Fact]
    public void ReadyOrderDraggedOntoItsReturningCustomerPaysByStarsAndDaysLeft()
    {
        Host.Play.OpenShop();
        RecipeInfo order = TakeOrder();
        // The order is marked ready with 5 stars directly, without brewing.
        order.isReady = true;
        order.starRating = 5;
        // Waits up to 120 s for the ReturningCustomer, whose portrait must be the one that
        // ordered.
        GameObject customer = Arrived("ReturningCustomer", 120f);
        Assert.Equal(order.orderedBy, customer.GetComponent<Image>().sprite.name);
        // Starting at 95 makes the gain cross 100.
        M.reputationAmount = 95;
        int gold = M.goldAmount;

        RecipeInfo card = Assert.Single(OpenChest());
        Assert.Equal(order.uniqueOrderId, card.uniqueOrderId);
        DragTo(card, customer);
        Engine.Run(0.6f);

        // 5 stars +3, delivered before the deadline + the recipe's tier, patience bar over half full +1; 100 unlocks three witches.
        Assert.Equal(95 + 3 + order.recipe.MaxIngredientTier + 1, M.reputationAmount);
        Assert.Equal(new[] { 1002, 1004, 1008 }, M.unlockedWitchesAtCoven);
        Assert.Empty(M.activeOrders);
        Assert.True(order == null && customer == null);
        Assert.Null(GameObject.Find("OrderSelectionPanel(Clone)"));
        CoinPile coins = Object.FindObjectOfType<CoinPile>();
        // Gold is goldOffered plus 10% of it per day left, truncated: 20 gold with 3 days gives
        // (int)(20 + 6) = 26.
        Assert.Equal((int)(order.goldOffered + order.goldOffered * order.daysLeft * 0.1), coins.amount);
        Pointer.Click(coins.gameObject);
        Pointer.Click(coins.gameObject);
        // After the two clicks, the pile's whole amount has been added to goldAmount.
        Assert.Equal(gold + coins.amount, M.goldAmount);
    }

    /// <summary>A failed brew collected as an order (what DangerousExperiment.OnPointerClick leaves): ready, recipe id 0.</summary>
    static GameObject DangerousExperiment()
    {
        // Built directly under ordersContent and registered in activeOrders, without brewing.
        GameObject order = Object.Instantiate(M.dangerousExperimentPrefab, M.ordersContent);
        order.GetComponent<RecipeInfo>().isReady = true;
        M.activeOrders.Add(order);
        return order;
    }

    /// <summary>Brings the visitor of the spawner's prefab field to a free slot, as the spawner does, and waits until it has come in.</summary>
    internal static GameObject Spawn(string prefabField, bool wait = true)
    {
        // The new visitor is found by comparing the slots before and after the spawn; Single fails
        // if none or several appeared.
        GameObject[] before = Visitors();
        M.customerSpawner.SpawnCustomerWithType(Host.Build.Get<GameObject>(M.customerSpawner, prefabField));
        GameObject visitor = Visitors().Except(before).Single();
        Transform bubble = visitor.transform.Find("Order");
        // With wait set to true, waits up to 3 s for the visitor's x scale to reach 1 and for its
        // bubble, if present and active, to be fully opaque; with wait false, !wait ends the check
        // at once.
        Assert.True(!wait || Engine.RunUntil(() => visitor.transform.localScale.x >= 1f && (bubble == null || !bubble.gameObject.activeSelf || bubble.GetComponent<CanvasGroup>().alpha == 1f), 3f));
        return visitor;
    }

    [Fact]
    public void WrongOrderCostsFiveReputationAndIsUsedUp()
    {
        Host.Play.OpenShop();
        RecipeInfo first = TakeOrder(), second = TakeOrder();
        first.isReady = second.isReady = true;
        M.DisableSpawners();
        // Waits up to 10 s for the counter to empty; the result is not asserted.
        Engine.RunUntil(() => Visitors().Length == 0, 10f);
        GameObject one = Spawn("returningCustomerPrefab"), other = Spawn("returningCustomerPrefab");
        // wanted is the order the first returning customer came for.
        RecipeInfo wanted = one.GetComponent<Customer>().orderToDeliver.GetComponent<RecipeInfo>();
        int rep = M.reputationAmount;

        // Handing that order to the other customer costs 5 reputation, destroys both the card and
        // the customer it went to, and leaves the first customer waiting.
        DragTo(OpenChest().First(c => c.uniqueOrderId == wanted.uniqueOrderId), other);
        Engine.Run(0.6f);
        Assert.Equal(rep - 5, M.reputationAmount);
        Assert.True(wanted == null && other == null && one != null);
        Assert.Single(M.activeOrders);
        Assert.Empty(Object.FindObjectsOfType<CoinPile>());
    }

    [Fact]
    public void DangerousExperimentPaysTheShadyCustomerOrPleasesTheInspector()
    {
        Host.Play.OpenShop();
        DangerousExperiment();
        // remainingTime is set to 29 while waiting up to 25 s for a shady customer or an
        // inspector, then set back to 150 with the spawners off.
        M.shopParent.GetComponent<ShopTimer>().remainingTime = 29f;
        GameObject visitor = null;
        Assert.True(Engine.RunUntil(() => (visitor = Visitors().FirstOrDefault(v => v.name is "ShadyCustomer(Clone)" or "Inspector(Clone)")) != null, 25f));
        M.shopParent.GetComponent<ShopTimer>().remainingTime = 150f;
        M.DisableSpawners();
        // Whichever kind came first is tested first. The second pass spawns the other kind
        // directly and adds the experiment to currentlyAskedOrders itself.
        bool shadyFirst = visitor.CompareTag("ShadyCustomer");
        visitor = Arrived(shadyFirst ? "ShadyCustomer" : "Inspector");
        Assert.Contains(M.activeOrders[0], M.currentlyAskedOrders);

        foreach (bool shady in new[] { shadyFirst, !shadyFirst })
        {
            if (visitor == null)
            {
                DangerousExperiment();
                visitor = Spawn(shady ? "shadyCustomerPrefab" : "inspectorPrefab");
                M.currentlyAskedOrders.Add(M.activeOrders[0]);
            }
            M.reputationAmount = 40;
            M.goldAmount = 100;
            DragTo(Assert.Single(OpenChest()), visitor);
            Engine.Run(0.6f);
            Assert.Empty(M.activeOrders);
            Assert.True(visitor == null);
            if (shady)
            {
                // Penalty 4 + 40 / 7 = 9 reputation; 30 + 9 × 5 gold left on the counter.
                Assert.Equal((31, 75), (M.reputationAmount, Object.FindObjectOfType<CoinPile>().amount));
            }
            else
                Assert.Equal((43, 95), (M.reputationAmount, M.goldAmount));
            // Coin piles are removed, and one step lets Destroy take effect, since Unity destroys
            // objects at the end of the frame, before the next pass.
            foreach (CoinPile coins in Object.FindObjectsOfType<CoinPile>())
                Object.Destroy(coins.gameObject);
            Engine.Step();
            visitor = null;
        }
    }

    [Fact]
    public void LeftGoldGrowsWithRitualsAndCatnip()
    {
        Host.Play.OpenShop();
        Customer customer = Arrived("Customer").GetComponent<Customer>();
        foreach (var (ritual, catnip) in new[] { (6101, false), (6303, false), (6303, true), (0, true) })
        {
            M.activeRitualId = ritual;
            M.isCatnipUpgradeUsed = catnip;
            customer.LeaveGold(50);
        }
        // From 50 gold, ritual 6101 leaves 60 and 6303 leaves 70; catnip doubles the amount, 70 →
        // 140, and with no ritual 50 → 100. The piles are read in FindObjectsOfType order.
        Assert.Equal(new[] { 60, 70, 140, 100 }, Object.FindObjectsOfType<CoinPile>().Select(c => c.amount));
    }

    [Fact]
    public void PatienceDependsOnRitualsDifficultyAndMusicBox()
    {
        Host.Play.OpenShop();
        M.DisableSpawners();
        var found = new List<float>();
        foreach (var (ritual, mode, musicBox) in new[] { (0, "Normal", false), (6101, "Normal", false), (6101, "Chill", false), (6101, "Chill", true), (6103, "Chill", true) })
        {
            M.activeRitualId = ritual;
            M.currentDifficultyMode = mode;
            M.isMusicBoxUpgradeUsed = musicBox;
            GameObject customer = Spawn("customerPrefab");
            // One step lets the new visitor set its patience before it is read.
            Engine.Step();
            found.Add(customer.transform.Find("Order/PatienceParent/Patience").GetComponent<CustomerPatience>().patience);
            Pointer.Click(customer.transform.Find("Order/Reject").gameObject);
            Engine.Run(0.5f);
        }
        // Expected patience per row: 5 with no ritual, 4 with 6101, 6 on Chill, 7 with the music
        // box, and 3 with 6103.
        Assert.Equal(new[] { 5f, 4f, 6f, 7f, 3f }, found);
    }

    [Fact]
    public void ImpatientCustomerCostsReputationAndLowReputationIsWarnedOnce()
    {
        Host.Play.OpenShop();
        M.didStartWithTutorial = true;
        M.reputationAmount = 21;
        GameObject customer = Arrived("Customer");
        // Runs up to 6 s for the customer's patience to run out. Starting from 21 reputation, the
        // loss is 2 or 3, which leaves 18 or 19.
        Assert.True(Engine.RunUntil(() => customer == null, 6f));
        Assert.Contains(M.reputationAmount, new[] { 18, 19 });
        Assert.Empty(M.currentCustomerSprites);

        RepLowMessage message = Object.FindObjectOfType<RepLowMessage>();
        Assert.True(M.isDisplayingDialogueBox);
        // A Continue click 1 s in leaves the message up; a second click after another second
        // closes it and ends the dialogue flag.
        Engine.Run(1f);
        Pointer.Click(message.transform.Find("Continue").gameObject);
        Engine.Run(0.5f);
        Assert.True(message != null);
        Engine.Run(1f);
        Pointer.Click(message.transform.Find("Continue").gameObject);
        Engine.Run(0.5f);
        Assert.True(message == null);
        Assert.False(M.isDisplayingDialogueBox);
        M.reputationAmount = 10;
        M.UpdateReputationAmountText();
        // Dropping to 10 reputation shows no second warning.
        Assert.Null(Object.FindObjectOfType<RepLowMessage>());
    }

    [Fact]
    public void OrdersDrawerTabsShowOpenOrReadyOrdersByDaysLeft()
    {
        Host.Play.OpenShop();
        RecipeInfo open = TakeOrder(), ready = TakeOrder();
        ready.isReady = true;
        Pointer.Click(GameObject.Find("DeliverablesTab"));
        // DeliverablesTab hides the open order (scale zero, ignoreLayout set) and shows the ready
        // one; OrdersTab does the reverse.
        Assert.Equal((Vector3.zero, true, Vector3.one, false), (open.transform.localScale, open.GetComponent<LayoutElement>().ignoreLayout, ready.transform.localScale, ready.GetComponent<LayoutElement>().ignoreLayout));
        Pointer.Click(GameObject.Find("OrdersTab"));
        Assert.Equal((Vector3.one, Vector3.zero), (open.transform.localScale, ready.transform.localScale));
        Assert.True(open.transform.Find("OrderIndicator").gameObject.activeSelf);
        // Cards under ordersContent are in ascending daysLeft order.
        Assert.Equal(M.activeOrders.OrderBy(o => o.GetComponent<RecipeInfo>().daysLeft), M.ordersContent.Cast<Transform>().Select(t => t.gameObject));
    }

    [Fact]
    public void NewKindOfCustomerIsAnnouncedOnce()
    {
        Host.Play.OpenShop();
        M.reputationAmount = 120;
        M.UpdateReputationAmountText();
        var middlers = M.customerSpawner.middlerCustomerSprites;
        bool MiddlerArrived() => Visitors().Any(v => v.name == "Customer(Clone)" && middlers.Contains(v.GetComponent<Image>().sprite) && v.transform.Find("Order").gameObject.activeSelf);
        // At 120 reputation, waits up to 200 s for a Customer whose sprite is in
        // middlerCustomerSprites and whose bubble is active.
        Assert.True(Engine.RunUntil(MiddlerArrived, 200f));
        Assert.True(M.didShowMiddlerNotification);
        // The middler notice is the one whose second child's Image is blue; it is gone after 3 s.
        NewCustomerNotification notice = Object.FindObjectsOfType<NewCustomerNotification>().Single(n => n.transform.GetChild(1).GetComponent<Image>().color == Color.blue);
        Engine.Run(3f);
        Assert.True(notice == null);
        // After that middler leaves and another arrives, no blue notice is shown again.
        Assert.True(Engine.RunUntil(() => !MiddlerArrived(), 30f) && Engine.RunUntil(MiddlerArrived, 300f));
        Assert.DoesNotContain(Object.FindObjectsOfType<NewCustomerNotification>(), n => n.transform.GetChild(1).GetComponent<Image>().color == Color.blue);
    }

    [Fact]
    public void RatingWidgetOrderCardAndExpiredOrderPopupShowTheFigures()
    {
        Host.Play.OpenShop();
        StarRating rating = Object.Instantiate(M.starRatingPrefab, M.shopParent.transform).GetComponent<StarRating>();
        Engine.Step();
        rating.UpdateStarRating(3.3f);
        Image[] stars = rating.GetComponentsInChildren<Image>();
        // Rating 3.3 fills three stars fully and the fourth to 0.3; the text shows two decimals.
        Assert.Equal(new[] { 1f, 1f, 1f, 0.3f, 0f }, stars.Select(s => (float)System.Math.Round(s.fillAmount, 2)));
        Assert.Equal("3.30", rating.ratingText.text);
        rating.HalfRoundRating();
        // Ratings round to the nearest half: 3.3 × 2 = 6.6 rounds to 7, giving 3.5, while 3.2 × 2
        // = 6.4 rounds to 6, giving 3.
        Assert.Equal(3.5f, rating.rating);
        rating.rating = 3.2f;
        rating.HalfRoundRating();
        Assert.Equal(3f, rating.rating);
        rating.UpdateStarRating(9f);
        // 9 is shown as 5.00 with all five stars full.
        Assert.Equal(("5.00", 5), (rating.ratingText.text, stars.Count(s => s.fillAmount == 1f)));

        string text = rating.gameObject.AddComponent<RecipeInfo>().GetStarRatingText(3.5f);
        // 3.5 is written as three full star sprites, one half and one empty.
        Assert.Equal("<sprite name=star_full><sprite name=star_full><sprite name=star_full><sprite name=star_half><sprite name=star_empty>", text);

        M.UpdateReputationAmountTextOrderExpired(-6);
        TMP_Text popup = GameObject.Find("ReputationLostMessageSpawnPoint").GetComponentInChildren<ReputationAmountChangeIndicator>().GetComponent<TMP_Text>();
        Engine.Step();
        // One step lets the popup fill in its text, and it is gone 1 s later.
        Assert.Equal("Order Expired: -6 Reputation", popup.text);
        Engine.Run(1f);
        Assert.True(popup == null);
    }

    [Fact]
    public void NormalSpawnRateShrinksWithTheDayDownToSeven()
    {
        Host.Play.OpenShop(difficulty: null);
        foreach (var (day, rate) in new[] { (10, 9.15), (30, 7.0) })
        {
            // Back at the shop on the next day, as the map's confirm button brings the player.
            Host.Play.GoTo(M.craftingStationParent);
            // Setting day one below the target and the next-day flag makes the return to the shop
            // advance to that day.
            M.day = day - 1;
            M.isProceedingToNextDay = true;
            Host.Play.GoTo(M.shopParent);
            Assert.Equal(day, Save.instance.Game.GetCurrentDay(0));
            // The spawn rate is 9.15 on day 10 and 7.0 on day 30, compared to 3 decimals.
            Assert.Equal(rate, M.customerSpawner.customerSpawnRate, 3);
        }
    }

    [Fact]
    public void OnADayOfRitual6304NoThiefComes()
    {
        Host.Play.OpenShop();
        M.reputationAmount = 500;
        Host.Play.GoTo(M.craftingStationParent);
        M.activeRitualId = 6304;
        M.isProceedingToNextDay = true;
        Host.Play.GoTo(M.shopParent);
        int visitors = 0;
        // 600 checks of 0.25 s each cover 150 s of the day.
        for (int check = 0; check < 150 * 4; check++)
        {
            Engine.Run(0.25f);
            Assert.Empty(GameObject.FindGameObjectsWithTag("Thief"));
            visitors += GameObject.FindGameObjectsWithTag("Merchant").Length + GameObject.FindGameObjectsWithTag("SleepingSheep").Length;
        }
        // Other kinds of visitor still came, so the day did have visitors.
        Assert.True(visitors > 0);
    }

    [Fact]
    public void OneVisitorOfEachKindAtATimeAndSpiritsOnlyFromDayFour()
    {
        Host.Play.OpenShop();
        M.reputationAmount = 500;
        M.UpdateReputationAmountText();
        M.day = 3;
        string[] kinds = { "Thief", "FortuneTellingCustomer", "SleepingSheep", "Merchant", "CatInSlime", "Spirit" };
        var seen = new HashSet<string>();
        // 600 checks of 0.25 s on day 3. At most one visitor of each tag is present at any check,
        // no Spirit appears, and at least three kinds show up.
        for (int check = 0; check < 150 * 4; check++)
        {
            Engine.Run(0.25f);
            foreach (string kind in kinds)
            {
                int count = GameObject.FindGameObjectsWithTag(kind).Length;
                Assert.True(count <= 1, kind);
                if (count > 0)
                    seen.Add(kind);
            }
        }
        Assert.DoesNotContain("Spirit", seen);
        Assert.True(seen.Count >= 3);
        M.day = 4;
        // Once the day is 4, a Spirit is expected within 600 s.
        Assert.True(Engine.RunUntil(() => GameObject.FindGameObjectWithTag("Spirit") != null, 600f));
    }
}
