/*
 * Sets up the crafting station each time it is enabled, then plays its random ambient sounds every
 * frame. OnEnable points GameManager at this station and applies the saved familiar skin. It also
 * shows unlocked decorations, sets the water bowl sprite, picks and plays a music track, and
 * raises one-off messages and order alerts from GameManager state. Once-per-day work is gated by
 * GameManager.stationLastInteractedDay, and several steps depend on whether the TutorialManager on
 * GameCanvas is enabled. Update advances three timers that OnEnable zeroes, so ambient timing
 * restarts whenever the station is re-enabled.
 */
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class CraftingStationAudioManager : MonoBehaviour
{
    public GameObject sceneTransitionButton;
    public GameObject craftingStationBlocker;
    public AudioSource clutter1amb;
    /// <summary>
    /// Seconds since the last glass tap played. It is zeroed in OnEnable and whenever Update plays
    /// a tap; the shimmer and clutter counters below work the same way for their own sounds.
    /// </summary>
    public float glassTapCounter;
    public float shimmerCounter;
    public float clutterCounter;
    /// <summary>
    /// Started once in OnEnable; Update never touches these sources.
    /// </summary>
    public List<AudioSource> craftingStationAmbienceSounds = new List<AudioSource>();
    /// <summary>
    /// Update picks one source at random, so this list must hold at least one: Random.Range(0, 0)
    /// returns 0, and indexing an empty list throws. The same holds for shimmerSounds.
    /// </summary>
    public List<AudioSource> glassTapSounds = new List<AudioSource>();
    public List<AudioSource> shimmerSounds = new List<AudioSource>();
    public GameObject displayLastTutorialButton;
    public GameObject mapButton;
    /// <summary>
    /// OnEnable activates each of these decorations when its id is in
    /// UnlockablesManager.unlockedUnlockables. This method never deactivates any of them.
    /// </summary>
    public GameObject unlockable100202;
    public GameObject unlockable100402;
    public GameObject unlockable100802;
    public GameObject unlockable100803;
    public GameObject unlockable100902;
    public GameObject unlockable100903;
    public GameObject unlockable100502;
    public GameObject unlockable100302;
    public GameObject unlockable100602;
    public GameObject unlockable100603;
    public GameObject unlockable101002;
    public GameObject unlockable101003;
    public GameObject unlockable100702;
    public GameObject unlockable100703;
    public GameObject unlockable101102;
    public GameObject unlockable101202;
    /// <summary>
    /// Order alerts are switched on in OnEnable, at most once per in-game day, when matching
    /// unready orders exist.
    /// </summary>
    public GameObject alertEnchantment;
    public GameObject alertCauldron;
    public GameObject alertWand;
    public GameObject alertPoison;

    void OnEnable()
    {
        GameManager.Instance.currentScene = this.gameObject;
        GameManager.Instance.displayLastTutorialButton = displayLastTutorialButton;

        // The map button is only ever shown here, when the tutorial is off. While the tutorial
        // runs, the button keeps whatever state the scene gave it.
        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled == false)
        {
            mapButton.SetActive(true);
        }

        // Maps the saved familiar sprite id for slot 0 to a Spine skin name: 0 black, 1 calico, 2
        // orange, 3 tekir, 4 white. Any other id leaves the current skin in place.
        int familiarSpriteId = Save.instance.Game.GetFamiliarSpriteId(0);
        var skeleton = GameObject.Find("SkeletonGraphic (Familiar)").GetComponent<SkeletonGraphic>().Skeleton;
        if (familiarSpriteId == 0)
        {
            skeleton.SetSkin("black");
        }
        else if (familiarSpriteId == 1)
        {
            skeleton.SetSkin("calico");
        }
        else if (familiarSpriteId == 2)
        {
            skeleton.SetSkin("orange");
        }
        else if (familiarSpriteId == 3)
        {
            skeleton.SetSkin("tekir");
        }
        else if (familiarSpriteId == 4)
        {
            skeleton.SetSkin("white");
        }
        // After SetSkin, the slots are reset to setup pose so attachments from the previous skin
        // are replaced. The animation state is then reapplied so the new skin shows on this frame.
        skeleton.SetSlotsToSetupPose();
        GameObject.Find("SkeletonGraphic (Familiar)").GetComponent<SkeletonGraphic>().AnimationState.Apply(skeleton);

        // Shown at most once, because the flag is set right after spawning and later enables on
        // that day skip it. The message and the arrow are parented under scene objects found by
        // name.
        if (GameManager.Instance.didStartWithTutorial && GameManager.Instance.day == 4 && GameManager.Instance.didShowSilhouetteMessage == false)
        {
            Instantiate(GameManager.Instance.silhouetteMessagePrefab, GameObject.Find("CraftingStation").transform);
            GameManager.Instance.didShowSilhouetteMessage = true;
            Instantiate(GameManager.Instance.arrowPrefab, GameObject.Find("ArrowSpawnPointGrimoire").transform);        
        }

        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100202))
        {
            unlockable100202.SetActive(true);
        }
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100402))
        {
            unlockable100402.SetActive(true);
        }
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100802))
        {
            unlockable100802.SetActive(true);
        }
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100803))
        {
            unlockable100803.SetActive(true);
        }
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100902))
        {
            unlockable100902.SetActive(true);
        }
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100903))
        {
            unlockable100903.SetActive(true);
        }
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100502))
        {
            unlockable100502.SetActive(true);
        }
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100302))
        {
            unlockable100302.SetActive(true);
        }
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100602))
        {
            unlockable100602.SetActive(true);
        }
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100603))
        {
            unlockable100603.SetActive(true);
        }
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(101002))
        {
            unlockable101002.SetActive(true);
        }
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(101003))
        {
            unlockable101003.SetActive(true);
        }
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100702))
        {
            unlockable100702.SetActive(true);
        }
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100703))
        {
            unlockable100703.SetActive(true);
        }
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(101102))
        {
            unlockable101102.SetActive(true);
        }
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(101202))
        {
            unlockable101202.SetActive(true);
        }

        // Child 1 of the Water Bowl object gets the sprite for the saved state string. Any value
        // other than the two exact strings, including null, falls through to the default variant.
        if (GameManager.Instance.waterBowlState == "Infernal Water")
        {
            GameObject.Find("Water Bowl").transform.GetChild(1).GetComponent<Image>().sprite = GameObject.Find("Water Bowl").GetComponent<WaterBowl>().infernalVariant;
        }
        else if (GameManager.Instance.waterBowlState == "Holy Water")
        {
            GameObject.Find("Water Bowl").transform.GetChild(1).GetComponent<Image>().sprite = GameObject.Find("Water Bowl").GetComponent<WaterBowl>().holyVariant;
        }
        else
        {
            GameObject.Find("Water Bowl").transform.GetChild(1).GetComponent<Image>().sprite = GameObject.Find("Water Bowl").GetComponent<WaterBowl>().defaultVariant;
        }

        // Demo only. When the unlocked potion and wand counts both equal the counts of demo
        // recipes of those types, the message spawns and the flag stops it repeating. Only counts
        // are compared, so 5 unlocked potions against 5 demo potion recipes passes.
        if (GameManager.Instance.didDiscoverAllRecipesInDemo == false && DemoManager.instance.IsDemo() == true)
        {
            if (GameManager.Instance.unlockedPotions.Count == GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Potion" && recipe.IncludedInDemo).Count())
            {
                if (GameManager.Instance.unlockedWands.Count == GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Wand" && recipe.IncludedInDemo).Count())
                {
                    Instantiate(GameManager.Instance.allRecipesDiscoveredMessage, GameObject.Find("CraftingStation").transform);
                    GameManager.Instance.didDiscoverAllRecipesInDemo = true;
                }
            }
        }

        if (UnityEngine.Random.Range(0, 3) == 0) { Music.instance.source.clip = Music.instance.game.ToList().Where(track => track.name == "Crafting Station 1").FirstOrDefault(); }
        else if (UnityEngine.Random.Range(0, 3) == 1) { Music.instance.source.clip = Music.instance.game.ToList().Where(track => track.name == "Crafting Station 2").FirstOrDefault(); }
        else { Music.instance.source.clip = Music.instance.game.ToList().Where(track => track.name == "Crafting Station 3").FirstOrDefault(); }

        // The low-pass filter on the Music object is turned off so the new track plays unfiltered.
        GameObject.Find("Music").GetComponent<AudioLowPassFilter>().enabled = false;
        Music.instance.source.Play();

        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled == true)
        {
            TutorialManager.Instance.ShowTutorial(9021);
            sceneTransitionButton.SetActive(false);
            craftingStationBlocker.SetActive(true);
        }

        foreach (AudioSource audioSource in craftingStationAmbienceSounds)
        {
            audioSource.Play();
        }

        // Zeroing the timers means Update's first ambient sounds come a full interval after each
        // enable.
        glassTapCounter = 0;
        shimmerCounter = 0;
        clutterCounter = 0;

        // Runs once per in-game day. The day is recorded before the tutorial check, so a first
        // visit while the tutorial is on uses up that day's ending check and alerts.
        if (GameManager.Instance.stationLastInteractedDay != GameManager.Instance.day)
        {
            GameManager.Instance.stationLastInteractedDay = GameManager.Instance.day;
            if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled == false)
            {
                // Compares against every potion recipe, not only demo ones, by count. The separate
                // flag makes the ending panel appear once.
                if (GameManager.Instance.unlockedPotions.Count == GameManager.Instance.recipes.GetRecipesByType("Potion").Count && GameManager.Instance.didShowAllPotionsDiscoveredEnding == false)
                {
                    var endingPanel = Instantiate(GameManager.Instance.allPotionsDiscoveredEndingPanel, GameObject.Find("CraftingStation").transform);
                    // This fades the CanvasGroup of the instance created on the line above.
                    LeanTween.alphaCanvas(endingPanel.GetComponent<CanvasGroup>(), 1f, 0.25f);
                    GameManager.Instance.didShowAllPotionsDiscoveredEnding = true;
                }

                // Each alert filters GameManager.activeOrders through RecipeInfo. Enchantment
                // covers unready Charm or Curse orders, poison covers Apply or Cleanse, and wand
                // covers Wand, each skipping orders with daysLeft 0; cauldron covers unready
                // Potion orders. For example, one unready Curse order with 2 days left raises the
                // enchantment alert.
                if (GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().isReady == false && (order.GetComponent<RecipeInfo>().type == "Charm" || order.GetComponent<RecipeInfo>().type == "Curse") && order.GetComponent<RecipeInfo>().daysLeft != 0).ToList().Count > 0)
                {
                    // Alpha is set back to 1 before activation, so the alert shows fully opaque
                    // whatever value its CanvasGroup held.
                    alertEnchantment.GetComponent<CanvasGroup>().alpha = 1f;
                    alertEnchantment.SetActive(true);
                }

                if (GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().isReady == false && (order.GetComponent<RecipeInfo>().type == "Apply" || order.GetComponent<RecipeInfo>().type == "Cleanse") && order.GetComponent<RecipeInfo>().daysLeft != 0).ToList().Count > 0)
                {
                    alertPoison.GetComponent<CanvasGroup>().alpha = 1f;
                    alertPoison.SetActive(true);
                }

                if (GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().isReady == false && order.GetComponent<RecipeInfo>().type == "Wand" && order.GetComponent<RecipeInfo>().daysLeft != 0).ToList().Count > 0)
                {
                    alertWand.GetComponent<CanvasGroup>().alpha = 1f;
                    alertWand.SetActive(true);
                }

                if (GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().isReady == false && order.GetComponent<RecipeInfo>().type == "Potion").ToList().Count > 0)
                {
                    alertCauldron.GetComponent<CanvasGroup>().alpha = 1f;
                    alertCauldron.SetActive(true);
                }
            }
        }
    }

    void Update()
    {
        // All three timers advance together by frame time, and each resets only when its own sound
        // plays.
        glassTapCounter += Time.deltaTime;
        shimmerCounter += Time.deltaTime;
        clutterCounter += Time.deltaTime;

        // The threshold is rerolled every frame with the int overload, whose upper bound is
        // exclusive, so it is 5 or 6. A tap fires on the first frame past 5 seconds where the roll
        // is 5, and no later than the first frame past 6. The shimmer and clutter thresholds below
        // come out as 11 and 15 seconds.
        if (glassTapCounter >= UnityEngine.Random.Range(5, 7))
        {
            glassTapCounter = 0;
            // Range(0, Count) covers every index, for example 0, 1 or 2 for three sources.
            GameAudioManager.instance.Play(glassTapSounds[UnityEngine.Random.Range(0, glassTapSounds.Count)]);
        }

        if (shimmerCounter >= UnityEngine.Random.Range(11, 12))
        {
            shimmerCounter = 0;
            GameAudioManager.instance.Play(shimmerSounds[UnityEngine.Random.Range(0, shimmerSounds.Count)]);
        }

        if (clutterCounter >= UnityEngine.Random.Range(15, 16))
        {
            clutterCounter = 0;
            // Clutter always plays the single clutter1amb source directly instead of going through
            // GameAudioManager.
            clutter1amb.Play();
        }
    }
}
