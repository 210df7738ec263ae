using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>What a player does to reach the sanctuary and come back to it on later days, for J17-J19.</summary>
static class Play
{
    static GameManager M => GameManager.Instance;

    /// <summary>The shop's day is over: its clock's end stops the spawners and shows the build button (ShopTimer.Update).</summary>
    public static void DayOver()
    {
        M.DisableSpawners();
        GameObject.Find("GameCanvas").transform.Find("BuildButton").gameObject.SetActive(true);
    }

    /// <summary>A new run; its first day over, the player travels to the sanctuary.</summary>
    public static void NewRunInSanctuary()
    {
        Host.Play.OpenShop();
        DayOver();
        Host.Play.GoTo(M.sanctuaryParent);
    }

    /// <summary>Back to the shop, whose opening starts the next day; that day over, back to area.</summary>
    public static void NextDay(GameObject area)
    {
        Host.Play.GoTo(M.shopParent);
        DayOver();
        Host.Play.GoTo(area);
    }
}

/// <summary>J17: gathering in the sanctuary.</summary>
public class SanctuaryTests : GameTest
{
}
