// Stand-in for UnityEngine.Application: persistentDataPath and version come from StandIn.Settings;
// OpenURL only records the address (StandIn.Application.OpenedURLs); Quit sends OnApplicationQuit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Every address the game asked to open, in order.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();

        public static event Action quitting;

        public static string persistentDataPath => StandIn.HostSettings.PersistentDataPath;
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string version => StandIn.HostSettings.Version;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isFocused => true;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// Fixed to LinuxPlayer whatever the host OS, whereas Unity reports the platform it runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Always English here, whereas Unity reports the OS language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static bool QuitRequested { get; private set; }

        /// <summary>
        /// Only records the address, whereas Unity hands it to the system's default handler.
        /// </summary>
        public static void OpenURL(string url) => OpenedURLs.Add(url);

        public static void Quit()
        {
            if (QuitRequested)
                return;
            QuitRequested = true;
            StandIn.Engine.Quit();
        }

        internal static void RaiseQuitting() => quitting?.Invoke();

        internal static void Reset()
        {
            OpenedURLs.Clear();
            quitting = null;
            QuitRequested = false;
            targetFrameRate = -1;
        }
    }

    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, WindowsEditor, OSXEditor, LinuxEditor }

    public enum SystemLanguage { English, German, Spanish, French, Japanese, Korean, Turkish, Portuguese, Russian, Polish, ChineseSimplified, ChineseTraditional, Unknown }
}
