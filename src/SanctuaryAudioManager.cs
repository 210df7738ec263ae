/*
 * Sets up the sanctuary scene each time its object is enabled, then drives its randomized
 * background audio. OnEnable registers the scene with GameManager and asks every
 * SanctuaryUpgradePlacer to place its upgrade. It unlocks or locks the map and build buttons
 * depending on whether the TutorialManager is running, picks a music track and starts the ambience
 * loops. On the first entry of an in-game day it also clears leftover ingredient clones and
 * re-shows the alerts for the crystal, the lake and each built upgrade. Update keeps two timers
 * that trigger sparkle and percussion one-shots at random intervals.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.InputSystem;
using Steamworks;
using UnityEngine.SceneManagement;
using Spine.Unity;

public class SanctuaryAudioManager : MonoBehaviour
{
    public List<AudioSource> sanctuaryAmbienceSounds = new List<AudioSource>(); //the audio sounds which contain the ambience of this scene
    public List<AudioSource> magicSparkleSounds = new List<AudioSource>(); //the audio sounds contain magic sparkle
    public List<AudioSource> percussionSounds = new List<AudioSource>(); // the audio sounds contain background percussion
    public GameObject sceneTransitionButton;
    public GameObject farmingPatchBlocker;
    /// <summary>
    /// Seconds since the last sparkle or percussion one-shot; both are zeroed in OnEnable and again
    /// after each play in Update.
    /// </summary>
    private float magicSparkleCounter;
    private float percussionCounter;
    /// <summary>
    /// Bounds in seconds for the random wait between one-shots; Random.Range with integers excludes
    /// the max, so min 4 and max 8 give waits of 4 to 7 seconds.
    /// </summary>
    public int magicSparkleMin;
    public int magicSparkleMax;
    public int percussionMin;
    public int percussionMax;
    public GameObject arrowPrefab;
    public GameObject displayLastTutorialButton;
    public GameObject fireflies;
    public GameObject mapButton; // TUTORIAL
    public GameObject buildButton; // TUTORIAL

    public GameObject alertCrystal;
    public GameObject alertLake;
    public GameObject alertWell;
    public GameObject alertStatue;
    public GameObject alertAltar;
    public GameObject alertTree;
    public GameObject alertFairyDen;
    public GameObject alertSpecialSlot;
    public GameObject alertPumpking;
    public GameObject alertSleepingBat;
    public GameObject alertCoffin;

    public GameObject wellSpot;
    public GameObject altarSpot;
    public GameObject statueSpot;
    public GameObject treeSpot;
    public GameObject fairyDenSpot;
    public GameObject specialSlotSpot;
    public GameObject halloween1Spot;
    public GameObject halloween2Spot;
    public GameObject halloween3Spot;




    void OnEnable()
    {

        // Registers this scene object and its last-tutorial button on the shared GameManager so
        // other code can reach them.
        GameManager.Instance.currentScene = gameObject;
        GameManager.Instance.displayLastTutorialButton = displayLastTutorialButton;

        fireflies.SetActive(true);

        // PlaceUpgrade is what copies an upgrade's id onto its placer, and the alert checks
        // further down read those ids.
        for (int i = 0; i < GameManager.Instance.sanctuaryUpgradePlacers.Count; i++)
        {
            GameManager.Instance.sanctuaryUpgradePlacers[i].GetComponent<SanctuaryUpgradePlacer>().PlaceUpgrade();
        }

        // With the tutorial off, the map button appears and the build button is fully usable; the
        // tutorial branch near the end does the reverse.
        if (!GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            mapButton.SetActive(true);
            buildButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
            buildButton.GetComponent<CanvasGroup>().alpha = 1f;
        }

        // The day-gated block: the cleanup and alerts below happen only when the stored day
        // differs from today.
        if (GameManager.Instance.sanctuaryLastInteractedDay != GameManager.Instance.day)
        {
            // Instantiate sanctuay message for the sanctuary on the first visit
            if (GameManager.Instance.didStartWithTutorial && !GameManager.Instance.didShowSanctuaryMessage && !GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
            {
                // Shown only to players who began with the tutorial and only once it has ended;
                // the flag limits it to one showing, and the build button pulses to 1.2 scale in
                // an endless 0.5 s ping-pong.
                Instantiate(GameManager.Instance.sanctuaryMessagePrefab, transform);
                LeanTween.scale(buildButton, new Vector3(1.2f, 1.2f, 1.2f), 0.5f).setLoopPingPong();
                GameManager.Instance.didShowSanctuaryMessage = true;
            }

            // Removes ingredient objects matched by name; Unity's Destroy is deferred to the end
            // of the frame, so destroying while iterating the transform does not skip children.
            foreach (Transform child in transform)
            {
                if (child.name.Contains("Ingredient(Clone)"))
                {
                    Destroy(child.gameObject);
                }
            }

            // The crystal and lake alerts always reappear; alpha is reset to 1 because alerts are
            // faded to 0 before being hidden, as the upgrade click handlers do.
            alertCrystal.GetComponent<CanvasGroup>().alpha = 1f;
            alertLake.GetComponent<CanvasGroup>().alpha = 1f;
            alertCrystal.SetActive(true);
            alertLake.SetActive(true);

            // A non-zero id means PlaceUpgrade found an upgrade for this slot; empty slots keep
            // their alert hidden.
            if (wellSpot.GetComponent<SanctuaryUpgradePlacer>().id != 0)
            {
                alertWell.GetComponent<CanvasGroup>().alpha = 1f;
                alertWell.SetActive(true);
            }

            if (altarSpot.GetComponent<SanctuaryUpgradePlacer>().id != 0)
            {
                alertAltar.GetComponent<CanvasGroup>().alpha = 1f;
                alertAltar.SetActive(true);
            }

            if (statueSpot.GetComponent<SanctuaryUpgradePlacer>().id != 0)
            {
                alertStatue.GetComponent<CanvasGroup>().alpha = 1f;
                alertStatue.SetActive(true);
            }

            if (treeSpot.GetComponent<SanctuaryUpgradePlacer>().id != 0)
            {
                alertTree.GetComponent<CanvasGroup>().alpha = 1f;
                alertTree.SetActive(true);
            }

            if (fairyDenSpot.GetComponent<SanctuaryUpgradePlacer>().id != 0)
            {
                alertFairyDen.GetComponent<CanvasGroup>().alpha = 1f;
                alertFairyDen.SetActive(true);
            }

            if (specialSlotSpot.GetComponent<SanctuaryUpgradePlacer>().id != 0)
            {
                alertSpecialSlot.GetComponent<CanvasGroup>().alpha = 1f;
                alertSpecialSlot.SetActive(true);
            }

            // The seasonal slots are judged by whether anything is parented under them, not by a
            // placer id.
            if (halloween1Spot.transform.childCount != 0)
            {
                alertPumpking.GetComponent<CanvasGroup>().alpha = 1f;
                alertPumpking.SetActive(true);
            }

            if (halloween2Spot.transform.childCount != 0)
            {
                // The sleeping bat alert also needs ingredient 2017 in the inventory, the same
                // item its click handler in SanctuaryUpgradeInfo consumes.
                if (GameManager.Instance.ingredientsInInventory.Any(ingredient => ingredient.GetComponent<IngredientInfo>().id == 2017))
                {
                    alertSleepingBat.GetComponent<CanvasGroup>().alpha = 1f;
                    alertSleepingBat.SetActive(true);
                }
            }

            if (halloween3Spot.transform.childCount != 0)
            {
                // Likewise the coffin alert needs ingredient 2029, which the coffin click consumes
                // and the bat click produces.
                if (GameManager.Instance.ingredientsInInventory.Any(ingredient => ingredient.GetComponent<IngredientInfo>().id == 2029))
                {
                    alertCoffin.GetComponent<CanvasGroup>().alpha = 1f;
                    alertCoffin.SetActive(true);
                }
            }
        }

        // Play random music
        if (Random.Range(0, 4) == 0)
        {
            // Each test draws a fresh number from 0 to 3, and Sanctuary 4 is the fallback when
            // none of the three tests match; FirstOrDefault leaves the clip null if no track has
            // the exact name.
            Music.instance.source.clip = Music.instance.game.ToList().Where(track => track.name == "Sanctuary 1").FirstOrDefault();
        }
        else if (Random.Range(0, 4) == 1)
        {
            Music.instance.source.clip = Music.instance.game.ToList().Where(track => track.name == "Sanctuary 2").FirstOrDefault();
        }
        else if (Random.Range(0, 4) == 2)
        {
            Music.instance.source.clip = Music.instance.game.ToList().Where(track => track.name == "Sanctuary 3").FirstOrDefault();
        }
        else
        {
            Music.instance.source.clip = Music.instance.game.ToList().Where(track => track.name == "Sanctuary 4").FirstOrDefault();
        }

        // Turns off the low-pass filter on the object named Music so the chosen track plays
        // unfiltered.
        GameObject.Find("Music").GetComponent<AudioLowPassFilter>().enabled = false;
        Music.instance.source.Play();

        // Ambience loops start on every enable, regardless of the day check.
        foreach (AudioSource sound in sanctuaryAmbienceSounds)
        {
            sound.Play();
        }

        // Restarting the timers means the first one-shots come at least the minimum interval after
        // entry.
        magicSparkleCounter = 0f;
        percussionCounter = 0f;

        // While the tutorial runs, building is locked at half opacity, tutorial step 9016 is shown
        // and the farming patches are blocked.
        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            buildButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
            buildButton.GetComponent<CanvasGroup>().alpha = 0.5f;
            TutorialManager.Instance.ShowTutorial(9016);
            farmingPatchBlocker.SetActive(true);
        }

    }

    private void Update()
    {
        // Stamped after entry, once the farming patches' OnEnable has read the previous day, so
        // leaving and re-entering on the same day skips the once-a-day block.
        GameManager.Instance.sanctuaryLastInteractedDay = GameManager.Instance.day;
        magicSparkleCounter += Time.deltaTime;
        percussionCounter += Time.deltaTime;
        // The threshold is redrawn every frame, so the sound fires on the first frame the counter
        // reaches a drawn value: with min 3 and max 6 it never fires before 3 seconds and always
        // by 5.
        if (magicSparkleCounter >= Random.Range(magicSparkleMin, magicSparkleMax))
        {
            magicSparkleCounter = 0f;
            // The list needs at least one source: an empty list gives Random.Range(0, 0) = 0, and
            // indexing it throws.
            magicSparkleSounds[Random.Range(0, magicSparkleSounds.Count)].Play();
        }

        if (percussionCounter >= Random.Range(percussionMin, percussionMax))
        {
            percussionCounter = 0f;
            // Same rule for percussion; the two timers are independent, so a sparkle and a
            // percussion hit can land on the same frame.
            percussionSounds[Random.Range(0, percussionSounds.Count)].Play();
        }

    }
}
