// Stand-in for Steamworks.NET and its SteamManager sample: a running Steam client whose achievements, stats
// and leaderboard score live in memory. Its language is English (0) unless the host sets it; it is a Steam
// Deck only when HostSettings.SteamDeck says so; overlay pages are only recorded. As in Steamworks.NET, calls
// throw while SteamManager is not initialized.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public enum EActivateGameOverlayToWebPageMode { k_EActivateGameOverlayToWebPageMode_Default, k_EActivateGameOverlayToWebPageMode_Modal }

    internal static class SteamClient
    {
        internal static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        internal static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        internal static int storeCount;

        internal static void Check()
        {
            if (!SteamManager.Initialized)
                throw new InvalidOperationException("Steamworks is not initialized.");
        }

        internal static void Reset()
        {
            achievements.Clear();
            stats.Clear();
            storeCount = 0;
            SteamFriends.OverlayPages.Clear();
        }
    }

    public static class SteamUserStats
    {
        /// <summary>The achievements set so far (host: read what the game unlocked).</summary>
        public static IReadOnlyDictionary<string, bool> Achievements => SteamClient.achievements;

        /// <summary>How many times StoreStats sent the changes.</summary>
        public static int StoreCount => SteamClient.storeCount;

        public static bool SetAchievement(string pchName)
        {
            SteamClient.Check();
            SteamClient.achievements[pchName] = true;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            SteamClient.Check();
            pbAchieved = SteamClient.achievements.TryGetValue(pchName, out bool v) && v;
            return true;
        }

        public static bool ClearAchievement(string pchName)
        {
            SteamClient.Check();
            SteamClient.achievements.Remove(pchName);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            SteamClient.Check();
            SteamClient.stats[pchName] = nData;
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            SteamClient.Check();
            return SteamClient.stats.TryGetValue(pchName, out pData) || true;
        }

        public static bool StoreStats()
        {
            SteamClient.Check();
            SteamClient.storeCount++;
            return true;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            SteamClient.Check();
            SteamClient.stats.Clear();
            if (bAchievementsToo)
                SteamClient.achievements.Clear();
            return true;
        }
    }

    public static class SteamFriends
    {
        /// <summary>Every page the game opened in the overlay.</summary>
        public static readonly List<string> OverlayPages = new List<string>();

        public static void ActivateGameOverlayToWebPage(string pchURL, EActivateGameOverlayToWebPageMode eMode = EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default)
        {
            SteamClient.Check();
            OverlayPages.Add(pchURL);
        }
    }

    public static class SteamUtils
    {
        public static bool IsSteamRunningOnSteamDeck()
        {
            SteamClient.Check();
            return StandIn.HostSettings.SteamDeck;
        }
    }
}

/// <summary>The Steamworks.NET sample component that starts the client: one per game, kept across scenes.</summary>
[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    public static SteamManager s_instance;

    /// <summary>The client's language as a game language index (0 English).</summary>
    public int languageIndex;

    bool initialized;

    public static bool Initialized => s_instance != null && s_instance.initialized;

    void Awake()
    {
        if (s_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        initialized = true;
    }

    void OnDestroy()
    {
        if (s_instance != this)
            return;
        s_instance = null;
        initialized = false;
    }

    public int GetLanguageIndex() => languageIndex;
}

/// <summary>The game's leaderboard uploader on the Steam client: keeps the last score sent.</summary>
public class SteamLeaderboards
{
    public static SteamLeaderboards instance { get; } = new SteamLeaderboards();

    public bool IsInitialized { get; private set; }
    public int UploadedScore { get; private set; }

    public void Init()
    {
        Steamworks.SteamClient.Check();
        IsInitialized = true;
    }

    internal void Reset()
    {
        IsInitialized = false;
        UploadedScore = 0;
    }

    public void UpdateScore(int score)
    {
        if (!IsInitialized)
            return;
        UploadedScore = score;
    }
}
