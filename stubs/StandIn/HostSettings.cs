// The stand-in's settings for this machine: where persistent data lives, where the shipped Resources are,
// the build's version string (Application.version) and whether it is a Steam Deck. The host sets them;
// environment variables override the defaults.
using System;
using System.IO;

namespace StandIn
{
    public static class HostSettings
    {
        /// <summary>Application.persistentDataPath; POTIONSHOP_DATA or the user's local data folder by default.</summary>
        public static string PersistentDataPath = Environment.GetEnvironmentVariable("POTIONSHOP_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PotionShop");

        /// <summary>The folder Resources.Load reads: the game's shipped Resources, copied beside the build.</summary>
        public static string ResourcesPath = Environment.GetEnvironmentVariable("POTIONSHOP_RESOURCES")
            ?? Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Application.version: the build's version string; "1.0.0-full" is the full game (README).</summary>
        public static string Version = Environment.GetEnvironmentVariable("POTIONSHOP_VERSION") ?? "1.0.0-full";

        /// <summary>SteamUtils.IsSteamRunningOnSteamDeck(): false, a desktop, by default.</summary>
        public static bool SteamDeck;

        /// <summary>Print Debug.Log output and script exceptions to the console.</summary>
        public static bool Verbose = Environment.GetEnvironmentVariable("POTIONSHOP_VERBOSE") == "1";
    }
}
