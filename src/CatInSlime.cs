/*
 * A cat customer trapped in slime. It bobs up and down and, outside the tutorial, counts down a
 * leave timer once per second, fading away when it reaches zero. Every frame it checks whether its
 * slime container is empty. The first time it is, an active vacuum upgrade may add a random
 * ingredient to the inventory, and the cat breaks free: it either rewards the player at once (70%)
 * or shows an order to be fed. HexSlime swaps the regular slime for vacuumable copies.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;

public class CatInSlime : MonoBehaviour
{
    public bool didGrantRandomIngredient;
    public bool isHostileVariant;
    /// <summary>
    /// SpawnHexTarget spawns a target only while this count is below 1.
    /// </summary>
    public int numOfDismissedHexTargets;
    public GameObject currentTarget;

    public List<GameObject> hexTargets = new List<GameObject>();
    public GameObject hexTargetPrefab;

    public List<Sprite> slimeSprites = new List<Sprite>();

    public Transform slimeParent;
    public Transform transparentSlimeParent;
    public Transform slimeParentVacuumable;
    public Transform transparentSlimeParentVacuumable;
    public Transform catInSlime;

    public bool didBreakFree;

    /// <summary>
    /// Counted in ticks of one second; in Chill mode Start scales it by 1.5.
    /// </summary>
    public int leaveDuration;

    public bool canBeFed;

    public void Countdown()
    {
        // The timer pauses while a dialogue box is shown.
        if (!GameManager.Instance.isDisplayingDialogueBox)
        {
            leaveDuration--;
        }

        // The equality check makes the fade start on the tick that reaches zero; later ticks push
        // the value below zero.
        if (leaveDuration == 0)
        {
            GetComponent<FadeAndDestroyObject>().FadeAndDestroy();

            // A hostile cat that leaves also turns off the wand highlight if it is on.
            if (gameObject.name.Contains("Hostile"))
            {
                if (GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffect>().enabled)
                {
                    GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffect>().enabled = false;
                    GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffectTweener>().enabled = false;
                }
            }
        }
    }

    private void Start()
    {
        if (GameManager.Instance.currentDifficultyMode == "Chill")
        {
            // The cast truncates the result, so 15 becomes 22 rather than 22.5.
            leaveDuration = (int)(leaveDuration * 1.5f);
        }

        // Bobs upward by a random 0.1 to 0.2 units over 1 to 1.25 s, then back, looping forever.
        LeanTween.moveY(gameObject, transform.position.y + Random.Range(0.1f, 0.2f), Random.Range(1f, 1.25f))
            .setEase(LeanTweenType.easeInOutSine).setLoopPingPong();

        // The countdown is never started while the tutorial manager is enabled, so cats in the
        // tutorial do not leave by themselves.
        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled == false)
        {
            InvokeRepeating("Countdown", 1f, 1f);
        }
    }

    private void Update()
    {
        CheckIfAllSlimeIsCleaned();
    }

    public void CheckIfAllSlimeIsCleaned()
    {
        // The slime counts as cleaned when the first child has no children left.
        if (transform.GetChild(0).childCount == 0)
        {
            if (GameManager.Instance.isSlimeVacuum1UpgradeUsed)
            {
                if (!didGrantRandomIngredient)
                {
                    // The flag is set before granting, so this per-frame check can grant an
                    // ingredient at most once.
                    didGrantRandomIngredient = true;

                    // In the demo, the ingredient is drawn only from those marked IncludedInDemo;
                    // otherwise it is drawn from the full ingredient list.
                    var randomIngredient = DemoManager.instance.IsDemo()
                        ? GameManager.Instance.ingredients.ingredients.Where(ingredient => ingredient.IncludedInDemo)
                            .ToList()[
                            Random.Range(0, GameManager.Instance.ingredients.ingredients
                                .Where(ingredient => ingredient.IncludedInDemo).ToList().Count)]
                        : GameManager.Instance
                            .ingredients.ingredients[Random.Range(0, GameManager.Instance.ingredients.ingredients.Count)];

                    // Ingredients stack by id: an existing entry has its amount raised by one, and
                    // otherwise a new entry is created, its amount incremented, and it fades in
                    // from alpha 0.
                    if (!GameManager.Instance.ingredientsInInventory.Any(ingredient =>
                            ingredient.GetComponent<IngredientInfo>().id == randomIngredient.Id))
                    {
                        var ingredient = Instantiate(GameManager.Instance.ingredientPrefab,
                            GameManager.Instance.inventoryContent);

                        GameManager.Instance.ingredientsInInventory.Add(ingredient);

                        ingredient.GetComponent<IngredientInfo>().ingredientAmount++;
                        ingredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
                        ingredient.transform.SetParent(GameManager.Instance.inventoryContent);
                        ingredient.GetComponent<CanvasGroup>().alpha = 0;
                        ingredient.GetComponent<IngredientInfo>().ingredient = randomIngredient;
                        LeanTween.alphaCanvas(ingredient.GetComponent<CanvasGroup>(), 1f, 0.5f).setEaseInCubic();
                    }
                    else
                    {
                        var matchingIngredient = GameManager.Instance.ingredientsInInventory
                            .Where(ingredient =>
                                ingredient.GetComponent<IngredientInfo>().id == randomIngredient.Id)
                            .FirstOrDefault();
                        matchingIngredient.GetComponent<IngredientInfo>().ingredientAmount++;
                        matchingIngredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
                    }
                }
            }

            // didBreakFree stops BreakFree from running again on later frames.
            if (!didBreakFree)
            {
                BreakFree();
                didBreakFree = true;
            }
        }
    }

    public void SpawnHexTarget()
    {
        if (numOfDismissedHexTargets < 1)
        {
            // The current target is excluded so the next target differs. This requires hexTargets
            // to contain at least one entry other than currentTarget, or the indexing below has no
            // element to return.
            var targets = hexTargets.Where(target => target != currentTarget).ToList();
            var randomTarget = targets[Random.Range(0, targets.Count)];
            currentTarget = randomTarget;
            Instantiate(hexTargetPrefab, randomTarget.transform);
        }
    }

    public void HexSlime()
    {
        // The regular slime fades away while the vacuumable copies are activated and faded to
        // alpha 1 and 0.15.
        slimeParent.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        transparentSlimeParent.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        slimeParentVacuumable.gameObject.SetActive(true);
        transparentSlimeParentVacuumable.gameObject.SetActive(true);

        LeanTween.alphaCanvas(slimeParentVacuumable.GetComponent<CanvasGroup>(), 1f, 0.25f);
        LeanTween.alphaCanvas(transparentSlimeParentVacuumable.GetComponent<CanvasGroup>(), 0.15f, 0.25f);
    }

    public void BreakFree()
    {
        Debug.Log("ALL CLEAN");
        GameObject.Find("Audio").transform.Find("JarLoop").GetComponent<AudioSource>().Stop();
        // The break-free animation plays once, and the looping idle animation is queued to follow
        // it.
        catInSlime.GetChild(0).GetComponent<SkeletonGraphic>()
            .AnimationState.SetAnimation(0, "slime-to-free", false);
        catInSlime.GetChild(0).GetComponent<SkeletonGraphic>()
            .AnimationState.AddAnimation(0, "free-idle", true, 0);

        // The integer Random.Range excludes its upper bound, so the values run from 0 to 99 and
        // the chance below 70 is 70%.
        if (Random.Range(0, 100) < 70)
        {
            StartCoroutine(GrantRewardWithoutFeeding());
        }
        else
        {
            // In the other 30% of cases the cat waits to be fed, and its Order panel fades in.
            canBeFed = true;
            transform.Find("Order").gameObject.SetActive(true);
            LeanTween.alphaCanvas(transform.Find("Order").GetComponent<CanvasGroup>(), 1f, 0.25f);
        }
    }

    /// <summary>
    /// Plays the eating animation and then leaves ingredients. A hostile cat leaves 1 for rolls 0
    /// to 49 and 2 for rolls 50 to 99; any other cat always leaves 1.
    /// </summary>
    private IEnumerator GrantReward()
    {
        catInSlime.GetChild(0).GetComponent<SkeletonGraphic>()
            .AnimationState.SetAnimation(0, "cat-eat", false);
        catInSlime.GetChild(0).GetComponent<SkeletonGraphic>()
            .AnimationState.AddAnimation(0, "free-idle", true, 0);

        if (gameObject.name.Contains("Hostile"))
        {
            var value = Random.Range(0, 100);
            if (value < 50)
            {
                GetComponent<Customer>().LeaveIngredient(1);
            }
            else if (value >= 50 && value < 80)
            {
                GetComponent<Customer>().LeaveIngredient(2);
            }
            else
            {
                GetComponent<Customer>().LeaveIngredient(2);
            }
        }
        else
        {
            var value = Random.Range(0, 100);
            if (value < 50)
            {
                GetComponent<Customer>().LeaveIngredient(1);
            }
            else if (value >= 50 && value < 80)
            {
                GetComponent<Customer>().LeaveIngredient(1);
            }
            else
            {
                GetComponent<Customer>().LeaveIngredient(1);
            }

            // In the tutorial, each cat that is rewarded spawns another customer of the default
            // prefab.
            if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
            {
                GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().SpawnCustomerWithType(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().customerPrefab);
            }
        }

        // The realtime wait ignores Time.timeScale, so the fade-out still happens while the game
        // is paused.
        yield return new WaitForSecondsRealtime(1.25f);

        GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
    }

    private IEnumerator GrantRewardWithoutFeeding()
    {
        // Counts each rescue that needed no feeding; from 50 onward the achievement is requested
        // again on every rescue.
        GameManager.Instance.numOfSlimeCatsRescued++;

        if (GameManager.Instance.numOfSlimeCatsRescued >= 50)
        {
            SteamAchievementManager.Instance.Achieve("Achievement14");
        }

        // The payout follows the same split as GrantReward.
        if (gameObject.name.Contains("Hostile"))
        {
            var value = Random.Range(0, 100);
            if (value < 50)
            {
                GetComponent<Customer>().LeaveIngredient(1);
            }
            else if (value >= 50 && value < 80)
            {
                GetComponent<Customer>().LeaveIngredient(2);
            }
            else
            {
                GetComponent<Customer>().LeaveIngredient(2);
            }
        }
        else
        {
            var value = Random.Range(0, 100);
            if (value < 50)
            {
                GetComponent<Customer>().LeaveIngredient(1);
            }
            else if (value >= 50 && value < 80)
            {
                GetComponent<Customer>().LeaveIngredient(1);
            }
            else
            {
                GetComponent<Customer>().LeaveIngredient(1);
            }

            if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
            {
                GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().SpawnCustomerWithType(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().customerPrefab);
            }
        }

        yield return new WaitForSecondsRealtime(1.25f);

        GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
    }
}
