using System.Linq;
using StandIn;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host.Build;

/// <summary>J06: the shop clock ends the day, the map and the area buttons travel, the crafts report leads into the next day.</summary>
public class DayCycleTests : GameTest
{
    /// <summary>
    /// Looked up again on each use, so it always reads the ShopTimer on the current shopParent.
    /// </summary>
    static ShopTimer Timer => M.shopParent.GetComponent<ShopTimer>();

    /// <summary>A new game with the difficulty chosen and the sign panel closed, as its Continue does.</summary>
    static void OpenShop()
    {
        Host.Play.OpenShop();
        // The clock stands while this panel is open, as the second test shows, so EndDay works
        // only after the shop has been opened this way.
        GameObject.Find("CustomizationPanel").SetActive(false);
    }

    /// <summary>An accepted order in the orders drawer, as OrderNote adds it.</summary>
    static GameObject Order(int recipeId, int daysLeft)
    {
        // Skips the customer and OrderNote: the prefab is placed in the drawer and added to
        // activeOrders directly, with daysLeft set by hand.
        GameObject order = Object.Instantiate(M.recipePrefab, M.ordersContent);
        order.GetComponent<RecipeInfo>().recipe = M.recipes.GetRecipeById(recipeId);
        order.GetComponent<RecipeInfo>().daysLeft = daysLeft;
        M.activeOrders.Add(order);
        return order;
    }

    /// <summary>The day's last half second runs out and the counter empties.</summary>
    static GameObject EndDay()
    {
        // Half a second leaves the clock almost nothing to run. The wait ends when the map button
        // shows, within 10 s, then one more frame runs before the day-end panel is looked up by
        // its clone name.
        Timer.remainingTime = 0.5f;
        Assert.True(Engine.RunUntil(() => Timer.mapButton.activeSelf, 10f));
        Engine.Step();
        return GameObject.Find("DayEndPanel(Clone)");
    }

    static void Click(string name) => Pointer.Click(GameObject.Find(name));

    /// <summary>The day ends; the map's shop button and the report's confirm lead into the next day.</summary>
    internal static void NextDay()
    {
        // The day is read first so the final check demands a rise of exactly one. Each Step gives
        // the panel opened by the previous click a frame to appear before it is found by name.
        int day = M.day;
        EndDay();
        Pointer.Click(Timer.mapButton);
        Engine.Step();
        Click("ShopButton");
        Engine.Step();
        Click("ConfirmButton");
        Travel(M.shopParent);
        Assert.Equal(day + 1, M.day);
    }

    /// <summary>
    /// Arrival needs three things within 5 s: the area is active, no transition is flagged, and the
    /// curtain has faded back to alpha exactly 0.
    /// </summary>
    static void Travel(GameObject area) =>
        Assert.True(Engine.RunUntil(() => area.activeSelf && !M.isSceneTransitionInProgress && M.sceneTransitionCurtain.GetComponent<CanvasGroup>().alpha == 0f, 5f));

    [Fact]
    public void DayEndsThenTheMapReportAndConfirmStartTheNextDay()
    {
        OpenShop();
        // Of the three orders with 0 days left, only 4019 is expected to expire; 4006 and the
        // tagged experiment stay. Only the open order counts as taken today.
        GameObject expiring = Order(4019, 0);
        GameObject open = Order(4011, 2);
        GameObject due = Order(4013, 1);
        GameObject unidentified = Order(4006, 0);
        GameObject experiment = Order(4001, 0).Tagged("Dangerous Experiment");
        M.ordersTakenToday.Add(open);
        M.goldAmount += 30;

        // Gold rose by 30 during the day, so the report shows +30, while reputation shows 0
        // because it did not change.
        GameObject panel = EndDay();
        Assert.Equal("+30", panel.transform.Find("EndDayPanel/GoldAmountChange").GetComponent<TMP_Text>().text);
        Assert.Equal("0", panel.transform.Find("EndDayPanel/ReputationAmountChange").GetComponent<TMP_Text>().text);
        Assert.Equal(1, panel.transform.Find("EndDayPanel/OrdersTakenScrollView/Viewport/OrdersTakenContent").childCount);
        Assert.True(Timer.mapButton.activeSelf && Timer.buildButton.activeSelf && Timer.sceneTransitionButton.activeSelf);
        Assert.False(GameObject.Find("Timer"));

        // The map click marks orders for removal before any frame runs, and it marks just the
        // expiring one.
        Pointer.Click(Timer.mapButton);
        Assert.Equal(new[] { expiring }, M.ordersToDestroy);
        Engine.Step();
        Click("ShopButton");
        Engine.Step();
        Transform report = GameObject.Find("CraftsReport").transform;
        Assert.Equal(1, report.Find("OrdersExpiredScrollView/Viewport/OrdersExpiredContent").childCount);
        Assert.Equal(2, report.Find("OrdersLeftScrollView/Viewport/OrdersLeftContent").childCount);
        Assert.False(report.Find("OrdersCraftedScrollView").gameObject.activeSelf);

        // Confirm starts day 2. Reputation drops by 6 and the expired order is destroyed. The
        // other four keep their order with one day less each, e.g. open goes from 2 to 1 and due
        // from 1 to 0, and due then shows its expired indicator.
        int reputation = M.reputationAmount;
        Click("ConfirmButton");
        Travel(M.shopParent);
        Assert.Equal(2, M.day);
        Assert.Equal(reputation - 6, M.reputationAmount);
        Assert.True(expiring == null);
        Assert.Equal(new[] { open, due, unidentified, experiment }, M.activeOrders);
        Assert.Equal((1, 0), (open.GetComponent<RecipeInfo>().daysLeft, due.GetComponent<RecipeInfo>().daysLeft));
        Assert.True(due.transform.Find("ExpiredIndicator").gameObject.activeSelf);
        Assert.False(unidentified.transform.Find("ExpiredIndicator").gameObject.activeSelf);
        Assert.False(experiment.transform.Find("ExpiredIndicator").gameObject.activeSelf);
        Assert.False(Timer.mapButton.activeSelf);
        // The new day's save holds the new figures (Game.json is written on quit).
        Assert.Equal(2, Save.instance.Game.GetCurrentDay(0));
        Assert.Equal(reputation - 6, Save.instance.Game.GetReputationAmount(0));
    }

    [Fact]
    public void ClockShowsMinutesAndTheDayEndsOnceAfterTheSetupPanels()
    {
        Host.Play.OpenShop();
        // 125.7 s is 2 min 5.7 s, shown as 02:05 with the seconds cut down. After the step the
        // time is still 125.7 because the sign panel holds the clock.
        Timer.remainingTime = 125.7f;
        Engine.Step();
        Assert.Equal("02:05", GameObject.Find("Timer").GetComponent<TMP_Text>().text);
        Assert.Equal(125.7f, Timer.remainingTime);

        // With the sign panel still open the clock stands and the day cannot end.
        Timer.remainingTime = 0.5f;
        Engine.Run(1f);
        Assert.Null(GameObject.Find("DayEndPanel(Clone)"));

        // A loss of 3 reputation during the day is what the report is expected to show as -3.
        M.reputationAmount -= 3;
        GameObject.Find("CustomizationPanel").SetActive(false);
        Assert.True(Engine.RunUntil(() => GameObject.Find("DayEndPanel(Clone)") != null, 3f));
        // Two more seconds after the panel appears must not add a second one, because the day ends
        // only once.
        Engine.Run(2f);
        Assert.Single(M.shopParent.transform.Cast<Transform>(), t => t.name == "DayEndPanel(Clone)");
        Assert.Equal("-3", GameObject.Find("ReputationAmountChange").GetComponent<TMP_Text>().text);
    }

    [Fact]
    public void ADialogueBoxStopsTheClockOfAnEmptyShopWithoutEndingTheDay()
    {
        OpenShop();
        // With the tutorial flag set, updating the text at 19 reputation is expected to bring up a
        // RepLowMessage. Its box holds the clock and keeps the last customer from counting as
        // gone.
        M.didStartWithTutorial = true;
        M.reputationAmount = 19;
        M.UpdateReputationAmountText();
        RepLowMessage message = Object.FindObjectOfType<RepLowMessage>();
        float before = Timer.remainingTime;
        Engine.Run(2.5f);
        Assert.Equal((before, false), (Timer.remainingTime, Timer.didLastCustomerLeave));

        // After Continue the clock runs again, but 1.5 s is not enough to reach the day's end.
        Pointer.Click(message.transform.Find("Continue").gameObject);
        Engine.Run(1.5f);
        Assert.True(Timer.remainingTime < before);
        Assert.Null(GameObject.Find("DayEndPanel(Clone)"));
    }

    [Fact]
    public void MapAndAreaButtonsTravelTheCycleAndTheCovenOpensWithReputation()
    {
        OpenShop();
        Pointer.Click(EndDay().transform.Find("EndDayPanel/CloseButton").gameObject);
        Engine.Run(0.5f);
        Assert.Null(GameObject.Find("DayEndPanel(Clone)"));
        // Two clicks with a frame between them still count as one opened map panel.
        Pointer.Click(Timer.mapButton);
        Engine.Step();
        Pointer.Click(Timer.mapButton);
        Assert.Equal(1, M.numOfMapPanelsOpened);
        Button coven = GameObject.Find("CovenButton").GetComponent<Button>();
        Assert.False(coven.interactable);
        Assert.Equal("Raise your Reputation to access The Coven!", coven.GetComponent<ReactToPointer>().TooltipMessage);
        // The locked coven button leads nowhere: a second later the shop is still the active area.
        Pointer.Click(coven.gameObject);
        Engine.Run(1f);
        Assert.True(M.shopParent.activeSelf);

        // The map to the sanctuary; its header shows the figures changed meanwhile.
        M.goldAmount = 345;
        // Gold was set to 345 before leaving, and the new area's header shows it on arrival.
        Click("SanctuaryButton");
        Assert.True(M.isSceneTransitionInProgress);
        Travel(M.sanctuaryParent);
        Assert.False(M.shopParent.activeSelf);
        Assert.Equal("345", M.goldAmountText.text);

        // The next-area buttons: sanctuary, bazaar (the merchant is sad when nothing was bought), station, shop.
        Pointer.Click(M.sanctuaryParent.transform.Find("SceneTransitionButton").gameObject);
        Travel(M.bazaarParent);
        Assert.False(M.sanctuaryParent.activeSelf);
        var merchant = GameObject.Find("Merchant").GetComponentInChildren<Spine.Unity.SkeletonGraphic>().AnimationState;
        // With nothing bought the merchant turns sad at once. The map panel comes only after more
        // than 1.5 s, but within the next second.
        Pointer.Click(M.bazaarParent.transform.Find("MapButton").gameObject);
        Assert.Equal("sad", merchant.GetCurrent(0).Animation.Name);
        Engine.Run(1.5f);
        Assert.Null(GameObject.Find("MapPanel(Clone)"));
        Assert.True(Engine.RunUntil(() => GameObject.Find("MapPanel(Clone)") != null, 1f));
        Pointer.Click(M.bazaarParent.transform.Find("SceneTransitionButton").gameObject);
        // The bazaar's next-area button waits too: 1.5 s later the bazaar is still shown, before
        // the trip to the station completes.
        Engine.Run(1.5f);
        Assert.True(M.bazaarParent.activeSelf);
        Travel(M.craftingStationParent);
        Pointer.Click(M.craftingStationParent.transform.Find("SceneTransitionButton").gameObject);
        // Coming back to the shop from the station starts day 2 without going through the map.
        Travel(M.shopParent);
        Assert.Equal(2, M.day);

        // With 100 reputation the coven is open on the next map, with its alert and invitation.
        M.reputationAmount = 120;
        M.UpdateReputationAmountText();
        EndDay();
        Pointer.Click(Timer.mapButton);
        Engine.Step();
        Assert.True(GameObject.Find("CovenButton").GetComponent<Button>().interactable);
        Assert.NotNull(GameObject.Find("CovenAlert"));
        Assert.NotNull(GameObject.Find("CovenInvitation(Clone)"));
        Click("CovenButton");
        Travel(M.covenParent);
        // Reaching the coven sets the flag that its unlock alert was shown.
        Assert.True(M.didShowCovenUnlockedAlert);
        Pointer.Click(M.covenParent.transform.Find("SceneTransitionButton").gameObject);
        Travel(M.craftingStationParent);
        Assert.False(M.covenParent.activeSelf);
    }

    [Fact]
    public void SpeedButtonsAndThePauseMenuSetTheTimeScale()
    {
        OpenShop();
        // Fast is 4x, so one second of play takes 4 s off the clock, checked to one decimal place.
        // Faster is 8x and moves the Active marker to its own button.
        Click("GameSpeedFast");
        Assert.Equal(4f, Time.timeScale);
        float before = Timer.remainingTime;
        Engine.Run(1f);
        Assert.Equal(before - 4f, Timer.remainingTime, 1);
        Click("GameSpeedFaster");
        Assert.Equal(8f, Time.timeScale);
        Assert.True(GameObject.Find("GameSpeedFaster/Active") != null && GameObject.Find("GameSpeedFast/Active") == null);
        Click("GameSpeedPause");
        Assert.Equal(0f, Time.timeScale);
        Click("GameSpeedPlay");
        Assert.Equal(1f, Time.timeScale);

        // A tap presses Escape in the next frame and releases it in the one after, so a short run
        // is needed before the pause menu sets the time scale to 0 and turns on the music's
        // low-pass filter. Resume undoes both.
        HostInput.Tap(KeyCode.Escape);
        Engine.Run(0.1f);
        Assert.Equal(0f, Time.timeScale);
        AudioLowPassFilter filter = GameObject.Find("Music").GetComponent<AudioLowPassFilter>();
        Assert.True(filter.enabled);
        Click("ResumeButton");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(filter.enabled);
    }
}
