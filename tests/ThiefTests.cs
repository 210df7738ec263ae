using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J15: a thief drains gold until the wand, the hexing bell or the insta-hexanator hexes it.</summary>
public class ThiefTests : GameTest
{
    static GameObject Wand => GameObject.Find("Wand");

    /// <summary>The thief's slot number, the last digit of its slot's name.</summary>
    static int Slot(GameObject thief) => thief.transform.parent.name[^1] - '0';

    /// <summary>The wand held over each hex target the thief shows until its rune circle has shrunk, until the thief is hexed; returns the targets held.</summary>
    internal static int HexWithWand(GameObject thief)
    {
        int hexed = GameManager.Instance.numOfThievesHexed, i = 0;
        for (; i < 8 && GameManager.Instance.numOfThievesHexed == hexed; i++)
        {
            HexTarget target = null;
            Assert.True(Engine.RunUntil(() => (target = thief.GetComponentsInChildren<HexTarget>().FirstOrDefault(t => t.GetComponent<CircleCollider2D>().enabled)) != null, 3f));
            Pointer.Drag(Wand, target.transform.position, hold: target.duration + 0.2f);
            Engine.Run(0.5f);
        }
        return i;
    }

    static CoinPile[] Piles(int slot) => GameManager.Instance.customerTargetSlots[slot - 1].GetComponentsInChildren<CoinPile>();

    [Fact]
    public void ThiefDrainsGoldUntilTheWandHexesItAndDropsCoinsInItsSlot()
    {
        GameManager m = ShopDay.Open();
        GameObject thief = ShopDay.Arrive(m.customerSpawner.thiefPrefab);
        int slot = Slot(thief);
        Assert.True(Engine.RunUntil(() => m.goldAmount == 95, 6f));

        // The count is raised after each target's fade, so the hex comes on the target after the needed number is dismissed.
        Assert.Equal(m.numOfTargetsNeededToHexThieves + 1, HexWithWand(thief));
        Assert.Equal(1, m.numOfThievesHexed);
        Engine.Run(1f);
        Assert.True(thief == null);
        Assert.Equal(0, (100 - m.goldAmount) % 5);
        CoinPile pile = Assert.Single(Piles(slot));
        Assert.Contains(pile.amount, new[] { 4, 6, 10 });
        Assert.Equal("WAND", Wand.transform.parent.name);
    }

    [Fact]
    public void ThiefStealsFiveEachTickExceptWhileTheWandPointsAtItOrADialogueShows()
    {
        GameManager m = ShopDay.Open();
        GameObject thief = ShopDay.Arrive(m.customerSpawner.thiefPrefab);
        Assert.True(Engine.RunUntil(() => m.goldAmount == 95, 6f));

        Pointer.Drag(Wand, thief.transform.position, hold: 3.5f);
        Assert.Equal(95, m.goldAmount);
        Engine.Run(0.5f);
        Assert.False(thief.GetComponent<Thief>().isWandPointed);
        m.isDisplayingDialogueBox = true;
        Engine.Run(3.5f);
        Assert.Equal(95, m.goldAmount);
        m.isDisplayingDialogueBox = false;
        Assert.True(Engine.RunUntil(() => m.goldAmount == 90, 3.5f));
    }

    [Fact]
    public void UpgradedWandShortensTheTargetsAndRitualAndFrogJarEachDropFifty()
    {
        GameManager m = ShopDay.Open();
        m.isEnchantedWandUpgradeUsed = true;
        m.isSuperiorWandUpgradeUsed = true;
        m.activeRitualId = 6104;
        m.isFrogJarUpgradeUsed = true;
        GameObject thief = ShopDay.Arrive(m.customerSpawner.thiefPrefab);
        int slot = Slot(thief);
        Assert.True(Engine.RunUntil(() => thief.GetComponentInChildren<HexTarget>() != null, 2f));
        Engine.Step();
        Assert.Equal(2f * 0.7f * 0.4f, thief.GetComponentInChildren<HexTarget>().duration, 4);

        HexWithWand(thief);
        Assert.Equal(1, m.numOfThievesHexed);
        Engine.Run(1f);
        Assert.Equal(new[] { 50, 50 }, Piles(slot).Select(p => p.amount));
    }

    [Fact]
    public void HexingBellHexesTheThiefAndCoolsDown()
    {
        GameManager m = ShopDay.Open();
        GameObject thief = ShopDay.Arrive(m.customerSpawner.thiefPrefab);
        int slot = Slot(thief);
        ShopUpgradeInfo bell = Object.Instantiate(m.shopUpgradePrefab, GameObject.Find("ACTIVE4").transform.parent).GetComponent<ShopUpgradeInfo>();
        bell.shopUpgrade = m.shopUpgrades.GetShopUpgradeById(5022);
        Engine.Step();

        Pointer.Click(bell.gameObject);
        Assert.Equal(1, m.numOfThievesHexed);
        Assert.False(bell.isAvailable);
        Engine.Run(1f);
        Assert.True(thief == null);
        Assert.Contains(Assert.Single(Piles(slot)).amount, new[] { 4, 6, 10 });
        Assert.True(bell.cooldownIndicator.activeSelf);
    }

    [Fact]
    public void InstaHexanatorCoolsDownSixtySecondsEvenWithoutAThief()
    {
        GameManager m = ShopDay.Open();
        InstaHexanator hexanator = GameObject.Find("InstaHexanator").GetComponent<InstaHexanator>();
        Image bar = hexanator.cooldownIndicator.transform.GetChild(0).GetComponent<Image>();
        Pointer.Click(hexanator.gameObject);
        Assert.False(hexanator.isAvailable);
        Assert.True(hexanator.cooldownIndicator.activeSelf);
        Engine.Run(30f);
        Assert.Equal(0.5f, bar.fillAmount, 1);
        Engine.Run(25f);
        GameObject thief = ShopDay.Arrive(m.customerSpawner.thiefPrefab);
        Engine.Run(1f);
        Pointer.Click(hexanator.gameObject);
        Assert.Equal(0, m.numOfThievesHexed);

        Engine.Run(4.5f);
        Assert.True(hexanator.isAvailable);
        Assert.False(hexanator.cooldownIndicator.activeSelf);
        Pointer.Click(hexanator.gameObject);
        Assert.Equal(1, m.numOfThievesHexed);
        Engine.Run(1f);
        Assert.True(thief == null);
    }
}
