/*
 * Checks that achievements reach the Steam client's user stats through
 * SteamAchievementManager.Instance. Achieve sets and stores the achievement. Once the SteamManager
 * object is destroyed, Achieve changes nothing. A manager coming from a later scene leaves the
 * first one as the only instance.
 */
using System.Linq;
using StandIn;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>J28: achievements set on the Steam client through the one persistent SteamAchievementManager.</summary>
public class SteamTests : GameTest
{
    [Fact]
    public void AchieveSetsAndStoresTheAchievement()
    {
        Host.Play.OpenShop();
        SteamAchievementManager.Instance.Achieve("Achievement7");

        Assert.True(SteamUserStats.Achievements["Achievement7"]);
        Assert.True(SteamAchievementManager.Instance.GetAchievement("Achievement7"));
        // StoreCount of 1 shows that a single Achieve stores the stats exactly once.
        Assert.Equal(1, SteamUserStats.StoreCount);
    }

    [Fact]
    public void WithoutASteamClientAchieveDoesNothing()
    {
        Host.Play.OpenShop();
        Object.Destroy(SteamManager.s_instance.gameObject);
        // Stepping lets the Destroy take effect before Achieve is called.
        Engine.Step();

        SteamAchievementManager.Instance.Achieve("Achievement7");
        Assert.False(SteamUserStats.Achievements.ContainsKey("Achievement7"));
    }

    [Fact]
    public void TheManagerOfALaterSceneDestroysItself()
    {
        Host.Boot.Start();
        Engine.Step();
        SteamAchievementManager first = SteamAchievementManager.Instance;
        Engine.LoadSceneNow("Game");
        Engine.Step();

        Assert.Same(first, SteamAchievementManager.Instance);
        // After the Game scene loads, only one manager object remains, and it is the first one.
        Assert.Single(Object.FindObjectsOfType<SteamAchievementManager>());
    }
}
