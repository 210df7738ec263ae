/*
 * Drives the familiar through a shop day. It starts asleep, wakes hungry and counts up except
 * during dialogue, the tutorial or sleep. When the count ends, it costs ten reputation and resets.
 * Food dragged from the jar feeds it once, and a missed piece falls and is removed. HungryFamiliar
 * and FoodTo bring each test to a hungry familiar and return the newly spawned food piece. Other
 * tests cover build mode, the delicious food upgrade, the next day and petting.
 */
using System.Linq;
using Spine.Unity;
using StandIn;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J14: the familiar sleeps, gets hungry, is fed from the jar, petted, and given a skin.</summary>
public class FamiliarTests : GameTest
{
    static FamiliarHunger Familiar => GameManager.Instance.familiar;
    static GameObject Jar => GameObject.Find("Jar");
    /// <summary>
    /// Name of the animation playing on track 0 of the SkeletonGraphic on the familiar's first
    /// child.
    /// </summary>
    static string Animation => Familiar.transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name;

    /// <summary>The day has started; the familiar wakes up hungry within its 20-40 s and starts counting.</summary>
    static GameManager HungryFamiliar()
    {
        GameManager m = ShopDay.Open();
        Assert.True(Familiar.isSleeping);
        Assert.True(Engine.RunUntil(() => Familiar.hungerIndicator.activeSelf, 41f));
        // RunUntil returns false on timeout, so each wait fails the test instead of hanging. The
        // windows used here assume about one count per second: 3 within 5 s, 27 within 30 s, then
        // the reset within 1.5 s.
        Assert.True(Engine.RunUntil(() => Familiar.counter == 3, 5f));
        return m;
    }

    /// <summary>A piece of food taken from the jar and dropped at a point; returns the piece.</summary>
    static GameObject FoodTo(Vector3 point)
    {
        // Pieces are recorded before the drag so the one the drag spawned is the one not in this
        // array.
        PetFood[] before = Object.FindObjectsOfType<PetFood>();
        Pointer.Drag(Jar, point);
        return Object.FindObjectsOfType<PetFood>().First(f => !before.Contains(f)).gameObject;
    }

    [Fact]
    public void HungryFamiliarFedFromTheJarFallsAsleep()
    {
        GameManager m = HungryFamiliar();
        int reputation = m.reputationAmount;
        GameObject food = FoodTo(Familiar.transform.position);

        // Feeding counts the moment the piece lands, before the piece is destroyed half a second
        // later.
        Assert.Equal(1, m.numOfFamiliarsFed);
        Assert.False(m.hasItemInHand);
        Assert.True(Familiar.isSleeping);
        Assert.Equal(0, Familiar.counter);
        Engine.Run(0.5f);
        Assert.True(food == null);
        Assert.False(Familiar.hungerIndicator.activeSelf);
        // The next hunger is scheduled with Invoke. After 19 s it is still pending, so the count
        // stays 0 and no reputation is lost.
        Assert.True(Familiar.IsInvoking("GetHungry"));
        Engine.Run(19f);
        Assert.Equal(0, Familiar.counter);
        Assert.True(Familiar.isSleeping);
        Assert.Equal(reputation, m.reputationAmount);
    }

    [Fact]
    public void HungerCountsOnlyOutsideDialogueTutorialAndSleepAndCostsTenReputationAtTwentyEight()
    {
        GameManager m = HungryFamiliar();
        // Each blocker is held for 3 s and cleared before the next, so each one alone must stop
        // the count at 3.
        m.isDisplayingDialogueBox = true;
        Engine.Run(3f);
        Assert.Equal(3, Familiar.counter);
        m.isDisplayingDialogueBox = false;
        GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled = true;
        Engine.Run(3f);
        Assert.Equal(3, Familiar.counter);
        GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled = false;
        Familiar.isSleeping = true;
        Engine.Run(3f);
        Assert.Equal(3, Familiar.counter);
        Familiar.isSleeping = false;

        Assert.True(Engine.RunUntil(() => Familiar.counter == 27, 30f));
        int reputation = m.reputationAmount;
        // The step from 27 back to 0 is the moment the ten reputation is taken and "- 10" is
        // shown.
        Assert.True(Engine.RunUntil(() => Familiar.counter == 0, 1.5f));
        Assert.Equal(reputation - 10, m.reputationAmount);
        Assert.Equal("- 10", GameObject.Find("FamiliarRepChangeSpawnPoint").GetComponentInChildren<TMP_Text>().text);
        // After the reset the count does not resume and no further reputation is taken.
        Engine.Run(5f);
        Assert.Equal(0, Familiar.counter);
        Assert.Equal(reputation - 10, m.reputationAmount);
    }

    [Fact]
    public void FoodFeedsOnceAndAMissedPieceFallsAndIsGoneAfterTenSeconds()
    {
        GameManager m = HungryFamiliar();
        GameObject food = FoodTo(Familiar.transform.position);
        // Releasing the piece that already fed does not feed a second time.
        Pointer.Up(food);
        Assert.Equal(1, m.numOfFamiliarsFed);

        GameObject missed = FoodTo(new Vector3(0f, 300f, 0f));
        // A gravity scale of 1 makes the missed piece fall, and with raycasts off it cannot be
        // picked up again.
        Assert.Equal(1f, missed.GetComponent<Rigidbody2D>().gravityScale);
        Assert.False(missed.GetComponent<Image>().raycastTarget);
        // The piece still exists at 9.5 s and is gone by 10.1 s.
        Engine.Run(9.5f);
        Assert.True(missed != null);
        Engine.Run(0.6f);
        Assert.True(missed == null);
        Assert.Equal(1, m.numOfFamiliarsFed);
    }

    [Fact]
    public void JarGivesNothingInBuildModeAndDeliciousFoodRaisesTheNextWait()
    {
        GameManager m = ShopDay.Open();
        ShopUpgradeInfo jar = Jar.GetComponent<ShopUpgradeInfo>();
        jar.shopUpgrade = m.shopUpgrades.GetShopUpgradeById(5030);
        jar.id = 5030;
        // Binding the jar to upgrade 5030 and running this check sets isDeliciousFoodUpgradeUsed.
        jar.AssignIsUsedCheckVariable();
        Assert.True(m.isDeliciousFoodUpgradeUsed);

        // With build mode on, the drag spawns no food and leaves the hand empty.
        m.isBuildModeOn = true;
        Pointer.Drag(Jar, Familiar.transform.position);
        Assert.Empty(Object.FindObjectsOfType<PetFood>());
        Assert.False(m.hasItemInHand);
        m.isBuildModeOn = false;

        Assert.True(Engine.RunUntil(() => Familiar.hungerIndicator.activeSelf, 41f));
        Engine.Run(0.5f);
        GameObject food = FoodTo(Familiar.transform.position);
        Assert.Equal("delicious_kibble", food.GetComponent<Image>().sprite.name);
        Engine.Run(0.5f);
        Assert.Equal(1, m.numOfFamiliarsFed);
        // After feeding with delicious food, the lower bound of the next hunger wait is 25.
        Assert.Equal(25f, Familiar.hungerRangeMin);
    }

    [Fact]
    public void TheFamiliarGetsHungryAgainOnTheNextDay()
    {
        ShopDay.Open();
        Host.Play.ConfirmCustomization();
        // The customization has to be confirmed before DayCycleTests.NextDay can move to the next
        // day.
        DayCycleTests.NextDay();
        Assert.True(Engine.RunUntil(() => Familiar.hungerIndicator.activeSelf, 41f));
    }

    [Fact]
    public void PettingTheSleepingFamiliarCountsTowardAchievement35()
    {
        GameManager m = ShopDay.Open();
        // Starting at 98, the first pet reaches 99 without the achievement and the second reaches
        // 100 and sets it.
        m.numOfTimesFamiliarPet = 98;
        Pointer.Click(Familiar.gameObject);
        Assert.Equal("cat-sleep-petting", Animation);
        Assert.False(SteamUserStats.Achievements.ContainsKey("Achievement35"));
        Pointer.Click(Familiar.gameObject);
        Assert.Equal(100, m.numOfTimesFamiliarPet);
        Assert.True(SteamUserStats.Achievements.ContainsKey("Achievement35"));
        // The petting animation returns to the sleeping idle animation within 1.5 s.
        Engine.Run(1.5f);
        Assert.Equal("cat-sleep-idle", Animation);
    }
}
