using System.Linq;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The crafting station's entry (CraftingStationAudioManager on its root): its buttons, the decorations of unlocked
    /// rewards, the alerts for open orders by kind, its tracks and ambience.
    /// </summary>
    public static partial class Scenes
    {
        static partial void StationEntry(GameRefs g)
        {
            GameManager m = g.Manager;
            Transform station = g.Station.transform;
            Music music = GameObject.Find("Music").GetComponent<Music>();
            music.game = music.game.Concat(new[] { 1, 2, 3 }.Select(i => new AudioClip { name = "Crafting Station " + i })).ToArray();
            m.silhouetteMessagePrefab = Prefab("SilhouetteMessage", p => p.Add<CanvasGroup>());
            m.allRecipesDiscoveredMessage = Prefab("AllRecipesDiscoveredMessage", p => p.Add<CanvasGroup>());
            m.allPotionsDiscoveredEndingPanel = Prefab("AllPotionsDiscoveredEndingPanel", p => p.Add<CanvasGroup>().alpha = 0f);
            Go("ArrowSpawnPointGrimoire", station);
            // The station's own familiar art, which its entry dresses in the chosen skin.
            Go("SkeletonGraphic (Familiar)", station).Add<SkeletonGraphic>().skeletonDataAsset = FamiliarSkeleton();
            Go("CraftingStationMapButtonArrowSpawnPoint", station);

            CraftingStationAudioManager entry = g.Station.Add<CraftingStationAudioManager>(a =>
            {
                a.sceneTransitionButton = station.Find("SceneTransitionButton").gameObject;
                a.mapButton = station.Find("MapButton").gameObject;
                a.craftingStationBlocker = Panel("CraftingStationBlocker", station, false);
                // The tutorial uncovers the ingredient boxes, the wand box, then the grimoire (children 0, 1, 2) as it comes to them.
                foreach (string covered in new[] { "Boxes", "WandBox", "Grimoire" })
                    Panel(covered + "Blocker", a.craftingStationBlocker);
                a.displayLastTutorialButton = TutorialReplayButton(station);
                a.alertEnchantment = Panel("AlertEnchantment", station, false);
                a.alertCauldron = Panel("AlertCauldron", station, false);
                a.alertWand = Panel("AlertWand", station, false);
                a.alertPoison = Panel("AlertPoison", station, false);
            });
            Sounds(entry);
            foreach (FieldInfo f in typeof(CraftingStationAudioManager).GetFields().Where(f => f.Name.StartsWith("unlockable")))
                f.SetValue(entry, station.Find("Unlockable" + f.Name.Substring("unlockable".Length)).gameObject);
        }
    }
}
