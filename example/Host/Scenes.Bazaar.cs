using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>The bazaar: twelve stalls (BazaarSlot1-12), the merchant, restock button and the sanctuary's basket and lantern spots it reads.</summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Runs after DayCycle in BuildGame. DayCycle puts the MapButton and SceneTransitionButton
        /// that this method finds into the bazaar.
        /// </summary>
        static partial void Bazaar(GameRefs g)
        {
            GameManager m = g.Manager;
            Transform bazaar = g.Bazaar.transform;
            // The bazaar's two tracks, beside the game's others.
            Music music = GameObject.Find("Music").GetComponent<Music>();
            music.game = music.game.Concat(new[] { new AudioClip { name = "Bazaar" }, new AudioClip { name = "Bazaar 2" } }).ToArray();

            var slots = new List<Transform>();
            // The stalls enter the list in order BazaarSlot1 to BazaarSlot12, so list index i is
            // stall i+1.
            for (int i = 1; i <= 12; i++)
                slots.Add(Go("BazaarSlot" + i, bazaar).transform);
            Go("RestockButtonGoldChangeIndicator", bazaar);
            Go("BazaarMapButtonArrowSpawnPoint", bazaar);

            // A stall's card shows its discount label first: Starstone picks a stall whose card's first child is hidden.
            m.ingredientPrefab.transform.Find("DiscountLabel").SetAsFirstSibling();

            BazaarManager manager = g.Bazaar.Add<BazaarManager>(b =>
            {
                b.ingredientList = Tables.Ingredients;
                b.bazaarSlots = slots;
                b.ingredientPrefab = m.ingredientPrefab;
                b.repLockPrefab = Prefab("RepLock", p =>
                {
                    p.Add<Image>();
                    p.Add<ReactToPointer>();
                    p.Add<RepLock>();
                    // The cost text sits under the "Lock" panel, not directly under the prefab
                    // root.
                    Text("RepCost", Panel("Lock", p));
                });
                b.displayLastTutorialButton = TutorialReplayButton(bazaar);
                // This Find returns null without DayCycle's buttons, and .gameObject would then
                // throw.
                b.sceneTransitionButton = bazaar.Find("SceneTransitionButton").gameObject;
                b.restockPriceLabel = Panel("RestockPriceLabel", bazaar, false);
                b.restockCostText = Text("RestockCost", b.restockPriceLabel);
                b.mapButton = bazaar.Find("MapButton").gameObject;
            });
            // The restock button is made after the BazaarManager exists, because its click is
            // bound to that manager's RestockBazaarSlots.
            manager.bazaarRestockButton = Button("BazaarRestockButton", bazaar, manager, nameof(BazaarManager.RestockBazaarSlots), false).gameObject;
            Sounds(manager);
            // Runs after Sounds(manager), so it reads the ambience sources as that call left them.
            foreach (AudioSource ambience in manager.bazaarAmbienceSounds)
                ambience.gameObject.Tagged("BazaarSound");
        }
    }
}
