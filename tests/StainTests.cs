using System.Linq;
using StandIn;
using Steamworks;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>What the shop-tool tests share: a new day's shop in which only the visitors a test brings arrive.</summary>
static class ShopDay
{
    /// <summary>A new game on Normal, with the visitor and encounter timers stopped (as at the day's end) so the test brings its own visitors.</summary>
    public static GameManager Open()
    {
        Host.Play.OpenShop();
        GameManager m = GameManager.Instance;
        m.customerSpawner.CancelInvoke("SpawnCustomer");
        m.randomEncounterManager.CancelInvoke("InstantiateRandomEncounter");
        return m;
    }

    /// <summary>A customer of the given prefab walks up to a free counter slot.</summary>
    public static GameObject Arrive(GameObject prefab)
    {
        CustomerSpawner s = GameManager.Instance.customerSpawner;
        var before = s.customerSlots.Where(slot => slot.childCount > 0).Select(slot => slot.GetChild(0).gameObject).ToList();
        s.SpawnCustomerWithType(prefab);
        return s.customerSlots.Where(slot => slot.childCount > 0).Select(slot => slot.GetChild(0).gameObject).First(c => !before.Contains(c));
    }
}

/// <summary>J13: stains spawned on the counter after customer arrivals, and the rag that wipes them.</summary>
public class StainTests : GameTest
{
    static GameObject Rag => GameObject.Find("Rag");

    /// <summary>One pass: the rag dragged from the wall onto the stain, let go, back on the wall.</summary>
    static void Wipe(GameObject stain)
    {
        Pointer.Drag(Rag, stain.transform.position);
        Engine.Run(0.5f);
    }

    /// <summary>Visitors arrive until one of them leaves a stain behind; the stain has grown in.</summary>
    static GameObject VisitorsUntilStain()
    {
        for (int i = 0; i < 3 && GameObject.FindWithTag("Stain") == null; i++)
        {
            ShopDay.Arrive(GameManager.Instance.customerSpawner.thiefPrefab);
            Engine.RunUntil(() => GameObject.FindWithTag("Stain") != null, 5f);
        }
        GameObject stain = GameObject.FindWithTag("Stain");
        Assert.NotNull(stain);
        Engine.Run(0.6f);
        return stain;
    }

    [Fact]
    public void StainAfterCustomerArrivalIsWipedInThreePasses()
    {
        GameManager m = ShopDay.Open();
        m.numOfStainsCleaned = 49;
        GameObject stain = VisitorsUntilStain();
        Assert.StartsWith("StainSlot", stain.transform.parent.name);

        Wipe(stain);
        Wipe(stain);
        Assert.Equal(2, stain.GetComponent<Stain>().counter);
        Assert.Equal(49, m.numOfStainsCleaned);
        Wipe(stain);

        Assert.True(stain == null);
        Assert.Equal(50, m.numOfStainsCleaned);
        Assert.True(SteamUserStats.Achievements.ContainsKey("Achievement12"));
        Assert.Equal("RAG", Rag.transform.parent.name);
        Assert.False(m.hasItemInHand);
    }

    [Fact]
    public void StainsGoOnlyIntoEmptySlotsWhileTheShopIsOpenAndTheEnchantedRagWipesInOnePass()
    {
        GameManager m = ShopDay.Open();
        Transform[] slots = GameObject.Find("StainSlots").transform.Cast<Transform>().ToArray();
        for (int i = 0; i < 4; i++)
            m.stainSpawner.SpawnStain();
        Engine.Run(0.6f);
        Assert.All(slots, slot => Assert.Equal(1, slot.childCount));

        m.isEnchantedRagUpgradeUsed = true;
        Wipe(slots[1].GetChild(0).gameObject);
        Assert.Equal(0, slots[1].childCount);
        Assert.Equal(1, m.numOfStainsCleaned);

        Host.Play.GoTo(m.craftingStationParent);
        m.stainSpawner.SpawnStain();
        Engine.Run(0.6f);
        Assert.Equal(0, slots[1].childCount);
    }

    [Fact]
    public void BuildModeBlocksTheRagAndACleanedStainIsIgnored()
    {
        GameManager m = ShopDay.Open();
        m.stainSpawner.SpawnStain();
        GameObject stain = GameObject.FindWithTag("Stain");
        Engine.Run(0.6f);
        m.isBuildModeOn = true;
        Wipe(stain);
        Assert.Equal(0, stain.GetComponent<Stain>().counter);
        Assert.False(Rag.GetComponent<Rag>().isBeingHeld);
        m.isBuildModeOn = false;

        // The cleaner upgrade wipes a new stain once it has grown in; the rag reaching it while it fades does nothing.
        m.isCleanerUpgradeUsed = true;
        m.stainSpawner.SpawnStain();
        GameObject cleaned = m.stainSpawner.GetComponentsInChildren<Stain>().Select(s => s.gameObject).First(s => s != stain);
        Engine.Run(0.5f);
        Pointer.Drag(Rag, cleaned.transform.position, 2);
        Assert.True(cleaned != null && cleaned.GetComponent<Stain>().isCleaned);
        Assert.Equal(0, cleaned.GetComponent<Stain>().counter);
        Engine.Run(0.5f);
        Assert.True(cleaned == null);
        Assert.Equal(1, m.numOfStainsCleaned);
    }
}
