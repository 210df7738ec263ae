using System.IO;
using StandIn;

namespace Host
{
    /// <summary>
    /// Unity's part at start-up: the stand-in's settings for this machine, the scenes in build order
    /// (MainMenu 0, Game 1) and the first scene.
    /// </summary>
    public static class Boot
    {
        /// <summary>The full game's version string; a build whose version contains "demo" is the demo.</summary>
        public const string FullVersion = "1.0.0-full";

        static WebhookServer webhook;

        /// <summary>The local replacement for the feedback webhook, which every run on this machine posts to.</summary>
        public static WebhookServer Webhook => webhook ??= new WebhookServer();

        /// <summary>Forgets any previous run and sets up a new one with its saves in dataFolder, on a Steam Deck if steamDeck.</summary>
        public static void Setup(string dataFolder, string version = FullVersion, bool steamDeck = false)
        {
            Engine.Reset();
            HostSettings.PersistentDataPath = dataFolder;
            HostSettings.Version = version;
            HostSettings.SteamDeck = steamDeck;
            Directory.CreateDirectory(dataFolder);
            Tables.UseLocalSheets();
            DiscordWebhook.WebhookUrl = Webhook.Url;
            Engine.RegisterScene("MainMenu", Scenes.BuildMainMenu);
            Engine.RegisterScene("Game", Scenes.BuildGame);
        }

        /// <summary>Loads the first scene, as the player does at launch.</summary>
        public static void Start() => Engine.LoadSceneNow("MainMenu");
    }
}
