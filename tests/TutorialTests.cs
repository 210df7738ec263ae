/*
 * Drives a new game's tutorial with scripted pointer input and checks each popup in turn, along
 * with what its step changes in the scene. Shown polls for the popup clone with a given tutorial
 * id and runs one frame before reading it. Close waits out that popup's skipDuration, clicks it,
 * waits for it to be destroyed, then runs one more frame so the next step can begin. The long test
 * chains these two helpers across the shop, sanctuary, bazaar and crafting station, and checks the
 * arrow spawn point each step fills. The shorter tests cover replaying the last step, the disabled
 * toggle and the info button's video.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.Video;
using Xunit;

/// <summary>J27: the tutorial's popups, shown by id from the tutorials table, closed after their skip time and chained.</summary>
public class TutorialTests : StationTest
{
    /// <summary>
    /// Looked up again on every access, so it follows whichever GameCanvas the current test has
    /// loaded; if none is active, GameObject.Find returns null and GetComponent then throws.
    /// </summary>
    static TutorialManager Manager => GameObject.Find("GameCanvas").GetComponent<TutorialManager>();

    /// <summary>
    /// The null-conditional turns "no popup clone in the scene" into a null result rather than an
    /// exception, and callers test that null to see whether a popup is showing.
    /// </summary>
    static TutorialInfo Popup() => GameObject.Find("TutorialMessage(Clone)")?.GetComponent<TutorialInfo>();

    /// <summary>Waits for the popup of that id and lets its Start fill it; checks its text when given.</summary>
    static TutorialInfo Shown(int id, string text = null)
    {
        // The id check matters because a popup from an earlier step can still be in the scene; a
        // false result from RunUntil within its limit of 5 fails the test.
        Assert.True(Engine.RunUntil(() => Popup() != null && Popup().tutorial.Id == id, 5f));
        Engine.Step();
        if (text != null)
            Assert.Equal(text, Popup().tutorialText.text);
        return Popup();
    }

    /// <summary>Clicks the popup once its skip time has run out and waits for it to fade and go, its next step taken.</summary>
    static void Close(TutorialInfo popup)
    {
        // A click made before skipDuration has passed is ignored, as the first test shows, so the
        // whole skip time is run before the click.
        Engine.Run(popup.skipDuration);
        Pointer.Click(popup.gameObject);
        // Unity's overloaded == makes a destroyed component equal null, which is how this wait
        // sees that the popup has gone; the fade gets a limit of 1.
        Assert.True(Engine.RunUntil(() => popup == null, 1f));
        // The extra frame after destruction gives the manager a chance to act on the close before
        // callers look for the next popup or an arrow.
        Engine.Step();
    }

    [Fact]
    public void NewTutorialGameStopsTheShopAndItsStepsLeadThroughTheFirstDay()
    {
        Host.Boot.Start();
        Engine.Step();
        // The toggle is set before NewGame, because the assertions below expect the manager to be
        // enabled and didStartWithTutorial to be set once customization is confirmed.
        Host.Play.SetTutorial(true);
        Host.Play.NewGame();
        Host.Play.ChooseDifficulty("Normal");
        Host.Play.ConfirmCustomization();
        Assert.True(Manager.enabled);
        Assert.True(GameManager.Instance.didStartWithTutorial);
        // No Timer object exists on the tutorial's first day; the end of this test expects one
        // only after day 2 begins.
        Assert.Null(GameObject.Find("Timer"));

        // The cat wakes 2 s after the difficulty is chosen and introduces itself; no customer comes.
        TutorialInfo first = Shown(9001);
        Assert.Equal("Hi! I am your cat.", first.tutorialText.text);
        Assert.Equal("Nekomancer", first.nameText.text);
        // Every customer slot having no children shows that no customer has spawned while the
        // first popup is up.
        Assert.All(GameManager.Instance.customerSpawner.customerSlots, slot => Assert.Equal(0, slot.childCount));

        // A click before the skip time is up does nothing.
        Pointer.Click(first.gameObject);
        // Half a unit after the early click, the same object is still the popup found, so the
        // click changed nothing.
        Engine.Run(0.5f);
        Assert.True(first != null && Popup() == first);

        Close(first);
        TutorialInfo second = Shown(9002);
        // The first popup now compares equal to null, because Close waited for it to be destroyed.
        Assert.True(first == null);
        Assert.Equal(9002, Manager.currentTutorialId);
        Close(second);
        // The pet-food arrow is polled for up to 1 rather than checked at once, and no popup
        // follows this step.
        Assert.True(Engine.RunUntil(() => Find("ArrowSpawnPointPetfood").transform.childCount == 1, 1f));
        Assert.Null(Popup());

        // The shop's steps, each brought by the last: food, a customer's order, the fortune teller, coins, the stain,
        // the thief, the sheep, the merchant, the slimed cat, the wand order, then building the wand and the map.
        Pointer.Drag(Find("Jar"), M.familiar.transform.position);
        // Feeding the familiar with the jar brings popup 9003, and its text is checked through
        // Shown's optional argument.
        Close(Shown(9003, "Yum! Here comes a customer."));
        GameObject customer = CustomerTests.Arrived("Customer");
        Close(Shown(9004));
        Pointer.Click(customer.transform.Find("Order/Accept").gameObject);
        // The 0.6 wait comes between accepting the order and clicking the OrderNote that the
        // acceptance produces.
        Engine.Run(0.6f);
        Pointer.Click(Object.FindObjectOfType<OrderNote>().gameObject);
        GameObject teller = CustomerTests.Arrived("FortuneTellingCustomer");
        Close(Shown(9005));
        Assert.Equal(1, Find("ArrowSpawnPointCrystalOrb").transform.childCount);
        Pointer.Drag(Find("Crystal Orb"), VisitorTests.Zone(teller, "T1").position, hold: 6f);
        Engine.Run(1f);
        Pointer.Click(Object.FindObjectOfType<CoinPile>().gameObject);
        Close(Shown(9006));
        Close(Shown(9007));
        Close(Shown(9008));
        // Three rag drags, each half a unit apart, come before popup 9009. Each drag finds a
        // Stain-tagged object again, so a stain must still exist at every pass.
        for (int i = 0; i < 3; i++)
        {
            Pointer.Drag(Find("Rag"), GameObject.FindWithTag("Stain").transform.position);
            Engine.Run(0.5f);
        }
        Close(Shown(9009));
        Assert.Equal(1, Find("ArrowSpawnPointWand").transform.childCount);
        // The predicate given to HexWithWand is met once exactly one thief has been counted as
        // hexed.
        ThiefTests.HexWithWand(GameObject.FindWithTag("Thief"), () => M.numOfThievesHexed == 1);
        Close(Shown(9010));
        Close(Shown(9011));
        VisitorTests.ClickZsUntilAwake(Object.FindObjectOfType<SleepingGuy>());
        Pointer.Click(CustomerTests.Arrived("Merchant").transform.Find("Order/Accept").gameObject);
        Close(Shown(9012));
        Close(Shown(9013));
        Assert.Equal(1, Find("ArrowSpawnPointVoidJar").transform.childCount);
        VisitorTests.Vacuum(Object.FindObjectOfType<CatInSlime>().gameObject);
        customer = CustomerTests.Arrived("Customer");
        Close(Shown(9014));
        Pointer.Click(customer.transform.Find("Order/Accept").gameObject);
        Engine.Run(0.6f);
        Pointer.Click(Object.FindObjectOfType<OrderNote>().gameObject);
        Close(Shown(9031, "Click the Build button."));
        Assert.Equal(1, Find("BuildButtonArrowSpawnPoint").transform.childCount);
        Pointer.Click(Find("BuildButton"));
        Engine.Run(0.5f);
        Assert.Equal(1, Find("ArrowSpawnPointWand").transform.childCount);
        Pointer.Click(Find("WAND").transform.Find("BuildableSpotIndicator(Clone)").gameObject);
        Engine.Run(0.2f);
        Pointer.Click(Find("UpgradeSelectionPanel(Clone)").GetComponentInChildren<UpgradeInfo>().gameObject);
        Engine.Run(0.5f);
        Pointer.Click(Find("BuildButton"));
        Close(Shown(9015));
        Assert.Equal(1, Find("ShopMapButtonArrowSpawnPoint").transform.childCount);
        Pointer.Click(M.shopSceneMapButton);
        Close(Shown(9034));

        // The sanctuary: gathering, a seed planted and watered; then the bazaar.
        Pointer.Click(Find("SanctuaryButton"));
        Close(Shown(9016));
        Assert.Equal(1, Find("ArrowSpawnPoint").transform.childCount);
        Play.Click("LAKE1/Lake");
        // Crystal clicks repeat, half a unit apart, until one crystal is counted or six tries have
        // been made; if none is mined, the popup wait below fails.
        for (int i = 0; i < 6 && M.numOfCrystalsMined == 0; i++)
            Play.Click("GEODE1/Crystal", 0.5f);
        Close(Shown(9017));
        FarmingPatch patch = Find("FarmingPatch1").GetComponent<FarmingPatch>();
        FarmingTests.Plant(patch);
        Close(Shown(9018));
        Assert.Equal(1, Find("ArrowSpawnPointWateringCan").transform.childCount);
        FarmingTests.Water(patch);
        Close(Shown(9019));
        Assert.Equal(1, Find("SanctuaryMapButtonArrowSpawnPoint").transform.childCount);
        Pointer.Click(M.sanctuaryParent.GetComponent<SanctuaryAudioManager>().mapButton);
        Engine.Step();
        Pointer.Click(Find("BazaarButton"));
        Close(Shown(9020));
        Pointer.Click(M.bazaarParent.GetComponent<BazaarManager>().bazaarSlots[0].GetChild(0).gameObject);
        Engine.Run(1f);
        Pointer.Click(M.bazaarParent.GetComponent<BazaarManager>().mapButton);
        Engine.Step();
        Pointer.Click(Find("CraftingStationButton"));

        // The station: the first order brewed step by step, a rose and then silver.
        Close(Shown(9021));
        Close(Shown(9022));
        Assert.Equal(1, Find("ArrowSpawnPointCauldron").transform.childCount);
        Pick(4001);
        Close(Shown(9023));
        Close(Shown(9024));
        Assert.Equal(1, Find("ArrowSpawnPointPlantBox").transform.childCount);
        Drop("Plants Box", "ROSE", Find("Cauldron"));
        Close(Shown(9025));
        Assert.Equal(1, Find("ArrowSpawnPointMineralBox").transform.childCount);
        Grind("SILVER");
        Close(Shown(9026));
        Stir(12);
        // Brewing gets up to 10 for the result slot clone to receive a child.
        Assert.True(Engine.RunUntil(() => Find("ResultSlot(Clone)").transform.childCount > 0, 10f));
        Close(Shown(9027));
        Assert.Equal(1, Find("ArrowSpawnPointResultSlot").transform.childCount);
        Pointer.Click(Find("ResultSlot(Clone)").transform.GetChild(0).gameObject);
        Engine.Run(0.5f);
        // Clicking the result marks the first active order ready and raises the count of potions
        // brewed to one.
        Assert.True(M.activeOrders[0].GetComponent<RecipeInfo>().isReady);
        Assert.Equal(1, M.numOfPotionsBrewed);
        Assert.Equal(1, Find("ArrowSpawnPointWandBox").transform.childCount);
        Transform blocker = M.craftingStationParent.GetComponent<CraftingStationAudioManager>().craftingStationBlocker.transform;
        // Of the crafting-station blocker's direct children, only the third is active here;
        // Cast<Transform> lists the children in hierarchy order.
        Assert.Equal(new[] { false, false, true }, blocker.Cast<Transform>().Select(t => t.gameObject.activeSelf));

        // The wand order at the wand box: leaves, dirt, charging and the gem; then the grimoire and the map back.
        Pointer.Click(Find("Wand Box"));
        Engine.Run(0.3f);
        Pointer.Click(Find("RecipeSelectionPanelContent").GetComponentInChildren<RecipeInfo>().gameObject);
        Close(Shown(9028));
        WandCharger wand = Find("Wand(Clone)").GetComponent<WandCharger>();
        WandTests.ClickLeavesOff(wand);
        Close(Shown(9032));
        WandTests.ScratchDirtOff(wand);
        Close(Shown(9029));
        // Hits on the bar repeat until the wand's successful hits reach the number it needs.
        while (wand.numOfSuccessfulHits < wand.numOfSuccessfulHitsNeeded)
            WandTests.Hit(WandTests.Bar());
        Close(Shown(9033, "Well done! Place the gem."));
        WandTests.DropGem();
        Close(Shown(9030));
        // Both the brewed potion order and the wand order now count as ready.
        Assert.Equal(2, M.activeOrders.Count(o => o.GetComponent<RecipeInfo>().isReady));
        Assert.Equal(1, Find("ArrowSpawnPointGrimoire").transform.childCount);
        Pointer.Click(Find("Grimoire"));
        Engine.Run(0.5f);
        Pointer.Click(Find("ClickDetectorPanel"));
        Close(Shown(9035));
        Assert.Equal(1, Find("CraftingStationMapButtonArrowSpawnPoint").transform.childCount);
        Pointer.Click(M.craftingStationParent.GetComponent<CraftingStationAudioManager>().mapButton);
        Engine.Step();
        // The map's new-day warning leads into day 2, where the tutorial ends and the shop's own timer and upgrade come.
        Pointer.Click(Find("ShopButton"));
        Engine.Step();
        Pointer.Click(Find("NewDayWarningMessage(Clone)").transform.Find("ConfirmButton").gameObject);
        // Confirming the warning must reach day 2 with the shop active within 5. After that the
        // manager is disabled, the saved TutorialToggle is 0 and the Timer exists.
        Assert.True(Engine.RunUntil(() => M.day == 2 && M.shopParent.activeInHierarchy, 5f));
        Assert.False(Manager.enabled);
        Assert.Equal(0, Save.instance.PlayerPrefs.GetInt("TutorialToggle"));
        Assert.NotNull(Find("Timer"));
        // After the tutorial ends, spot ACTIVE4 holds the upgrade with id 5038.
        Assert.Equal(5038, Find("ACTIVE4").GetComponentInChildren<ShopUpgradeInfo>().shopUpgrade.Id);
        Assert.Null(Popup());
    }

    [Fact]
    public void StainStepSpawnsAStainThenTheRagStepWhichTheCatRepeats()
    {
        // The shop opens in tutorial mode with a null difficulty, and popup 9007 is asked for
        // directly rather than reached through the earlier steps.
        Host.Play.OpenShop(tutorial: true, difficulty: null);
        // The familiar sprite id is set before the popup shows, and the name and skin checked
        // below follow from it.
        Save.instance.Game.SetFamiliarSpriteId(2);
        Manager.ShowTutorial(9007);
        TutorialInfo stain = Shown(9007);
        Assert.Equal("Oh no, a stain!", stain.tutorialText.text);
        Assert.Equal("Lucipurr", stain.nameText.text);
        Assert.Equal("orange", stain.familiar.GetComponentInChildren<Spine.Unity.SkeletonGraphic>().Skeleton.Skin.Name);

        Close(stain);
        TutorialInfo rag = Shown(9008);
        // By the time the rag popup shows, closing the stain popup has placed exactly one Stain
        // under StainSlots.
        Assert.Single(GameObject.Find("StainSlots").GetComponentsInChildren<Stain>());
        Close(rag);
        Transform arrows = GameObject.Find("ArrowSpawnPointRag").transform;
        Assert.True(Engine.RunUntil(() => arrows.childCount == 1, 1f));

        // 3 s after closing, the cat's speech button offers the last step again; shown again it points nowhere new.
        GameObject replay = GameManager.Instance.displayLastTutorialButton;
        // The replay button is polled for up to 4, which covers its delay.
        Assert.True(Engine.RunUntil(() => replay.activeSelf, 4f));
        Pointer.Click(replay);
        TutorialInfo again = Shown(9008);
        // beingShownAgain marks the replayed copy. After it closes, no popup follows and the rag
        // arrow count stays at one, so no second arrow is spawned.
        Assert.True(again.beingShownAgain);
        Close(again);
        Engine.Run(1f);
        Assert.Null(Popup());
        Assert.Equal(1, arrows.childCount);
    }

    [Fact]
    public void WithTheToggleOffNoTutorialShows()
    {
        Host.Play.OpenShop(tutorial: false);
        Assert.False(Manager.enabled);
        Assert.NotNull(GameObject.Find("Timer"));
        // Even a direct ShowTutorial call shows nothing while the manager is disabled, and
        // currentTutorialId stays at its default of 0.
        Manager.ShowTutorial(9001);
        Engine.Step();
        Assert.Null(Popup());
        Assert.Equal(0, Manager.currentTutorialId);
    }

    [Fact]
    public void InfoButtonPlaysTheVideoOfTheChosenOrdersCraft()
    {
        Host.Play.OpenShop();
        Host.Play.GoTo(GameManager.Instance.craftingStationParent);
        GameObject info = GameObject.Find("InfoButton");
        // The clip depends on selectedRecipeId when the pointer enters InfoButton: 4012 gives the
        // clip named curse, and 4025 gives the one named wand.
        GameManager.Instance.selectedRecipeId = 4012;
        Pointer.Enter(info);
        Engine.Step();
        Assert.Equal("curse", GameObject.Find("VideoPlayerPanel(Clone)").GetComponent<VideoPlayer>().clip.name);
        // Moving the pointer off the button removes the video panel within half a unit.
        Pointer.Exit();
        Engine.Run(0.5f);
        Assert.Null(GameObject.Find("VideoPlayerPanel(Clone)"));

        GameManager.Instance.selectedRecipeId = 4025;
        Pointer.Enter(info);
        Engine.Step();
        Assert.Equal("wand", GameObject.Find("VideoPlayerPanel(Clone)").GetComponent<VideoPlayer>().clip.name);
    }
}
