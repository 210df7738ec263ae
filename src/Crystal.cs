/*
 * A clickable geode that the player breaks over five clicks each in-game day and that then rewards
 * mineral ingredients. Each click runs CrystalMiningCoroutine, which advances the Spine animation
 * one stage, records the current day in GameManager and calls CheckIfDepleted. On the fifth stage,
 * CheckIfDepleted grants one to four minerals through GrantRandomMineral, depending on upgrades
 * and a 30% roll. OnEnable restores the crystal only when the recorded day differs from the
 * current one, so a partly or fully mined geode keeps its state until the day changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Crystal : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private List<Sprite> sprites = new List<Sprite>();
    /// <summary>
    /// Number of completed break stages; when it reaches 5 in CheckIfDepleted, the crystal is
    /// depleted.
    /// </summary>
    [SerializeField] private int clickCounter;
    [SerializeField] private Sprite defaultSprite;
    [SerializeField] private bool isDepleted;
    /// <summary>
    /// Cleared while a break animation plays, so clicks during the 0.367 s wait are ignored;
    /// CheckIfDepleted sets it again unless the crystal is now depleted.
    /// </summary>
    [SerializeField] private bool canMine;
    public List<AudioSource> breakSounds = new List<AudioSource>();

    private void OnEnable()
    {
        // Removes leftover children whose name contains Ingredient before the crystal is shown
        // again.
        foreach (Transform ingredient in transform)
        {
            if (ingredient.name.Contains("Ingredient"))
            {
                Destroy(ingredient.gameObject);
            }
        }

        // Resets only on a new day; the day is stamped on every click, so re-enabling on the same
        // day keeps the click count and depletion.
        if (GameManager.Instance.crystalLastInteractedDay != GameManager.Instance.day)
        {
            // Unfreezing is needed because each click leaves the skeleton frozen on its last
            // frame.
            transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().freeze = false;
            transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "Egg-Animation", true);
            clickCounter = 0;
            isDepleted = false;
            canMine = true;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        StartCoroutine(CrystalMiningCoroutine());
    }

    public void CheckIfDepleted()
    {
        // Reached on the fifth click: the coroutine increments before calling here, so counts 1 to
        // 4 only re-enable mining.
        if (clickCounter == 5)
        {
            isDepleted = true;
            //chance to dispense more materials
            if (GameManager.Instance.isMoreFloatingGeodesUpgradeUsed)
            {
                if (Random.Range(0, 100) < 30)
                {
                    GrantRandomMineral();
                    // Extra grants are staggered 0.35 s apart so each mineral rises separately.
                    LeanTween.delayedCall(0.35f, () => GrantRandomMineral());
                    LeanTween.delayedCall(0.7f, () => GrantRandomMineral());
                }
                else
                {
                    GrantRandomMineral();
                    LeanTween.delayedCall(0.35f, () => GrantRandomMineral());
                }
            }
            else if (GameManager.Instance.isMostFloatingGeodesUpgradeUsed)
            {
                if (Random.Range(0, 100) < 30)
                {
                    GrantRandomMineral();
                    LeanTween.delayedCall(0.35f, () => GrantRandomMineral());
                    LeanTween.delayedCall(0.7f, () => GrantRandomMineral());
                    LeanTween.delayedCall(1.05f, () => GrantRandomMineral());
                }
                else
                {
                    GrantRandomMineral();
                    LeanTween.delayedCall(0.35f, () => GrantRandomMineral());
                    LeanTween.delayedCall(0.7f, () => GrantRandomMineral());
                }
            }
            else
            {
                if (Random.Range(0, 100) < 30)
                {
                    GrantRandomMineral();
                    LeanTween.delayedCall(0.35f, () => GrantRandomMineral());
                }
                else
                {
                    GrantRandomMineral();
                }
            }

            GameAudioManager.instance.Play("PopupAfterBreak");
            transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().freeze = false;
            // Switches to the looping depleted animation.
            transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "Crystal-Animation-loop", true);
            // Fades and hides the geode alert once it is depleted.
            GameObject alertCrystal = GameObject.Find("AlertCrystal");
            if (alertCrystal != null)
            {
                // Fades the alert out over 0.25 s, then deactivates it.
                LeanTween.alphaCanvas(alertCrystal.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
                {
                    alertCrystal.SetActive(false);
                });
            }
        }
        else
        {
            // Reopens the crystal for the next click after a non-final stage.
            canMine = true;
        }
    }

    public void GrantRandomMineral()
    {
        // In a demo, the pick is limited to minerals flagged IncludedInDemo; the integer
        // Random.Range excludes its max, so the index stays inside the list.
        var randomMineral = DemoManager.instance.IsDemo()
           ? GameManager.Instance.ingredients.GetIngredientsByType("Mineral").Where(ingredient => ingredient.IncludedInDemo).ToList()[
               Random
                   .Range(0, GameManager.Instance.ingredients.GetIngredientsByType("Mineral").Where(ingredient => ingredient.IncludedInDemo).ToList()
                       .Count)]
           : GameManager.Instance.ingredients.GetIngredientsByType("Mineral")[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByType("Mineral").Count)];

        // Spawned under the crystal first so it starts at the crystal's position, then reparented
        // to Sanctuary and moved last so it draws above the other UI.
        GameObject instantiatedRandomMineral = Instantiate(GameManager.Instance.ingredientPrefab, transform);
        instantiatedRandomMineral.GetComponent<CanvasGroup>().alpha = 0;
        instantiatedRandomMineral.GetComponent<IngredientInfo>().ingredient = randomMineral;
        instantiatedRandomMineral.transform.SetParent(GameObject.Find("Sanctuary").transform); //so it appears above all the game objects
        instantiatedRandomMineral.transform.SetAsLastSibling();
        LeanTween.alphaCanvas(instantiatedRandomMineral.GetComponent<CanvasGroup>(), 1f, 0.5f);
        // Rises 2 world units while fading in over 0.5 s, then hands off to the item's floating
        // animation.
        LeanTween.moveY(instantiatedRandomMineral, transform.position.y + 2f, 0.5f).setOnComplete(() =>
        {
            instantiatedRandomMineral.GetComponent<IngredientInfo>().PlayFloatingAnimation();
        });

        // Counted per mineral granted, not per crystal, so a four-mineral break adds 4 toward the
        // 50 needed for the achievement.
        GameManager.Instance.numOfCrystalsMined = GameManager.Instance.numOfCrystalsMined + 1;
        if (GameManager.Instance.numOfCrystalsMined >= 50)
        {
            SteamAchievementManager.Instance.Achieve("Achievement17");
        }
        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            // Tutorial step 9017 appears on the first or second mineral only if exactly one lake
            // oddity has been found and no tutorial message is open. Any existing arrow is faded
            // out before a new one points at the farming patches.
            if (GameManager.Instance.numOfCrystalsMined == 1 || GameManager.Instance.numOfCrystalsMined == 2)
            {
                if (GameManager.Instance.numOfOdditiesFoundInTheLake == 1 && GameObject.Find("TutorialMessage(Clone)") == null)
                {
                    if (GameObject.Find("Arrow(Clone)") != null)
                    {
                        GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                    }
                    TutorialManager.Instance.ShowTutorial(9017); //first time being visible (direction)
                    Instantiate(GameManager.Instance.arrowPrefab, GameObject.Find("ArrowSpawnPointFarmingPatches").transform);
                }
            }
        }

        // While ritual 6203 is active, each mineral brings an extra ingredient with id 2013, which
        // stays parented to the crystal instead of moving to Sanctuary.
        if (GameManager.Instance.activeRitualId == 6203)
        {
            Ingredient ashes = GameManager.Instance.ingredients.GetIngredientById(2013);
            GameObject instantiatedAshes = Instantiate(GameManager.Instance.ingredientPrefab, transform);
            instantiatedAshes.GetComponent<CanvasGroup>().alpha = 0;
            instantiatedAshes.GetComponent<IngredientInfo>().ingredient = ashes;
            LeanTween.alphaCanvas(instantiatedAshes.GetComponent<CanvasGroup>(), 1f, 0.5f);

            LeanTween.moveY(instantiatedAshes, transform.position.y + 2f, 0.5f).setOnComplete(() =>
            {
                instantiatedAshes.GetComponent<IngredientInfo>().PlayFloatingAnimation();
            });
        }
    }

    private IEnumerator CrystalMiningCoroutine()
    {
        // Clicks do nothing when the crystal is depleted, mid-animation or in build mode.
        if (!isDepleted && canMine && !GameManager.Instance.isBuildModeOn)
        {
            if (clickCounter == 5)
            {
                GameAudioManager.instance.Play("BreakFinal");
            }
            else
            {
                breakSounds[Random.Range(0, breakSounds.Count)].Play();
            }

            clickCounter++;
            canMine = false;
            transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().freeze = false;
            // Plays the stage animation for the new count; for example, counter 0 becomes 1 and
            // plays "Geode 1 to 2".
            transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "Geode " + clickCounter.ToString() + " to " + (clickCounter + 1), false);
            // Realtime wait, unaffected by Time.timeScale, before freezing the skeleton on its
            // current frame.
            yield return new WaitForSecondsRealtime(0.367f);
            transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().freeze = true;
            // Stamping the day here is what keeps OnEnable from resetting the crystal until the
            // day changes.
            GameManager.Instance.crystalLastInteractedDay = GameManager.Instance.day;
            CheckIfDepleted();
        }
    }

    private void OnDisable()
    {
        // Disabling the crystal also turns off the upgrade effect through the parent's
        // SanctuaryUpgradePlacer, which the parent must carry.
        transform.parent.GetComponent<SanctuaryUpgradePlacer>().DisableUpgradeEffect();
    }
}
