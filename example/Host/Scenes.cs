using UnityEngine;

namespace Host
{
    /// <summary>
    /// The objects each scene holds: what Unity would load from MainMenu.unity and Game.unity, with the
    /// components, names, tags, children and inspector references the scripts look up. Art is blank.
    /// </summary>
    public static partial class Scenes
    {
        public static void BuildMainMenu()
        {
            Core();
        }

        public static void BuildGame()
        {
            Core();
        }

        /// <summary>What both scenes hold: the save and the Steam client.</summary>
        static void Core()
        {
            new GameObject("Save").AddComponent<Save>();
            new GameObject("SteamManager").AddComponent<SteamManager>();
        }
    }
}
