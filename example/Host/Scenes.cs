using System.Collections.Generic;
using System.Reflection;
using StandIn;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The objects each scene holds: what Unity would load from MainMenu.unity and Game.unity, with the
    /// components, names, tags, children and inspector references the scripts look up. Art is blank.
    /// Each area of the game scene is built in its own file (Scenes.*.cs).
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>Names of the shared sound sources under "Audio" that scripts find by name.</summary>
        static readonly string[] AudioNames =
        {
            "Bell", "BookPageTurn", "Bowl(Left)Hover", "Bowl(Left)Open", "Bowl(Right)Hover", "Bowl(Right)Open", "Bowl(Top)Hover", "Bowl(Top)Open",
            "Bulletin Board", "Bulletin Board Hover", "CandlesHover", "CauldronHover", "CauldronOpen", "CauldronWorking(Loop)", "CharmTraceComplete",
            "CharmTraceLoop", "ClaimReward", "ClickBazaar", "ClickCoven", "ClickSanctuary", "ClickShop", "ClickStation", "CloseChest", "CloseVoidJar",
            "Coffin", "CollectItem", "CollectPotion", "Conch", "CurseTraceComplete", "CurseTraceLoop", "DropMineral", "DropObjectIntoCauldron", "Fairy",
            "FairyInACage", "FairyOnABranch", "FamiliarHouse", "GemPlaced", "GrabRag", "JarLoop", "Lake", "LeafHover", "LeafHover2", "MagicOrbLoop",
            "MagicSparkleAlt", "MapUIHover", "Mechanism Hover", "MerchantHappy", "MerchantHappy2", "MerchantSad", "MineralSmashed", "OpenChest",
            "OpenRecipeBook", "OpenVoidJar", "OrdersTurnPage1", "OrdersTurnPage2", "Pestle&MortarHover", "PhotobookOpen", "PickCharm", "PickCurse",
            "PickMineral", "PickPotion", "PickWand", "Planetary Mechanism Gift", "PotionJunkieBurp", "PotionJunkieDrink", "PotionJunkieInitial",
            "Pumpking", "RecipeBookHover", "ReleaseRag", "Restock", "RipOffLeaf", "ShadyCustomerInitial", "SheepInitial", "SheepWake", "SleepingBat",
            "Statue", "Summon Item", "ThiefArrival", "ThiefHit1", "ThiefHit2", "ThiefInitial", "UIGeneralClickPositive", "VoidJarHover", "WardenInitial",
            "WaterBowlHover", "WateringLoop", "Well", "WoodenBoxHover", "WoodenBoxOpen", "ZemzemComplete"
        };

        /// <summary>What every scene holds: the save, Steam, localisation, demo checks, audio, camera and event system.</summary>
        static void Core(bool mainMenu)
        {
            Go("Save").Add<Save>();
            Go("SteamManager").Add<SteamManager>();
            Go("SteamAchievementManager").Add<SteamAchievementManager>();
            Go("LocalizationManager").Add<LocalizationManager>();
            Go("DemoManager").Add<DemoManager>();
            Go("EventSystem").Add<EventSystem>();
            Go("ControlSystem").Add<ControlSystem>();
            Go("Main Camera").Tagged("MainCamera").Add<Camera>();
            Go("Global Volume").Add<Volume>();

            GameObject audio = Go("Audio");
            foreach (string name in AudioNames)
                Sound(name, audio.transform);
            GameAudioManager effects = audio.Add<GameAudioManager>();
            Sounds(effects, audio.transform);
            AudioObjects(effects);
            Sounds(Go("UIAudio").Add<UIAudioManager>(), null);

            GameObject music = Go("Music");
            AudioSource musicSource = music.Add<AudioSource>();
            music.Add<AudioLowPassFilter>();
            music.Add<Music>(m =>
            {
                m.source = musicSource;
                m.isMainMenu = mainMenu;
                m.mainmenu = new[] { new AudioClip { name = "Main Menu" } };
                m.game = new[] { new AudioClip { name = "Shop 1" }, new AudioClip { name = "Shop 2" }, new AudioClip { name = "Shop 3" } };
            });
        }

        /// <summary>
        /// Gives every AudioSource field of an audio manager a source of its own, named after the field (under parent,
        /// or under the manager), as the inspector wiring does.
        /// </summary>
        static void Sounds(MonoBehaviour manager, Transform parent = null)
        {
            foreach (FieldInfo f in manager.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.FieldType == typeof(AudioSource) && f.GetValue(manager) == null)
                    f.SetValue(manager, (parent != null ? parent.Find(f.Name)?.GetComponent<AudioSource>() : null) ?? Sound(f.Name, parent ?? manager.transform));
                else if (f.FieldType == typeof(List<AudioSource>) && ((List<AudioSource>)f.GetValue(manager)).Count == 0)
                    ((List<AudioSource>)f.GetValue(manager)).Add(Sound(f.Name, manager.transform));
            }
        }
    }
}
