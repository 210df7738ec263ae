/*
 * Wraps Steam user stats and achievements in a singleton that lasts across scenes. The first
 * instance moves to the scene root and survives scene loads, and later copies destroy themselves.
 * Most calls return early unless SteamManager is initialized, and each write is followed by
 * StoreStats to upload it.
 */
using UnityEngine;
using Steamworks;

public class SteamAchievementManager : MonoBehaviour
{
    private static SteamAchievementManager _instance;
    public static SteamAchievementManager Instance { get { return _instance; } }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            // DontDestroyOnLoad works only on root objects, so the object is detached from its
            // parent first.
            transform.SetParent(null);
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }

        if (!SteamManager.Initialized) { return; }
    }
    
    public void ClearAchievements()
    {
        // Passing true resets every achievement as well as the stats.
        SteamUserStats.ResetAllStats(true);
    }
    public void Achieve(string AchString)
    {
        if (!SteamManager.Initialized){return;}
        SteamUserStats.SetAchievement(AchString);
        SteamUserStats.StoreStats();
    }

    public void SingleAchievementTest()
    {
        if (!SteamManager.Initialized){return;}
        SteamUserStats.SetAchievement("ach1");
        SteamUserStats.StoreStats();
    }

    public static void SetAchievement(string achievementId)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        // 解锁成就
        SteamUserStats.SetAchievement(achievementId);
        SteamUserStats.StoreStats();
    }

    public bool GetAchievement(string achievementID)
    {
        bool achievement = false;
        // A false return means the call failed, e.g. when Steam is not running, and the method
        // then returns false as if the achievement were locked.
        if (SteamUserStats.GetAchievement(achievementID, out achievement))
        {
            Debug.Log(string.Format("Achievement {0} status: {1}", achievementID, achievement));

            return achievement;
        }
    else
        {
            Debug.Log("You are in unity.");
            return false;
        }
    }

    public static void SetStat(string statId, int value)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        // 设置统计数据
        SteamUserStats.SetStat(statId, value);
        SteamUserStats.StoreStats();
    }

    public static int GetStat(string statId)
    {
        if (!SteamManager.Initialized)
        {
            return 0;
        }

        int value = 0;
        SteamUserStats.GetStat(statId, out value);
        return value;
    }

    public void StatBasedAchievementTest()
    {
        int value = 0;
        if (!SteamManager.Initialized) { return; }
        SteamUserStats.GetStat("statname", out value);
        // Each call adds one to the stat, and the achievement unlocks once the total passes 5,
        // e.g. a stored 5 becomes 6 and sets ach2.
        value += 1;
        SteamUserStats.SetStat("statname", value);
        SteamUserStats.StoreStats();
        Debug.Log(value);
        if (value > 5) { SteamUserStats.SetAchievement("ach2"); }
    }

}
