/*
 * Lets the player take one random oddity from the lake per game day, with the tier set by the
 * active lake upgrade or demo mode. OnPointerClick checks the day and a per-enable flag, calls
 * GrantRandomOddity, stores the day and plays the lake sound. GrantRandomOddity spawns the
 * ingredient at the lake, moves it into the Sanctuary, animates it upward, and counts the find
 * toward an achievement and a tutorial step. OnEnable clears leftover ingredient children and
 * resets the flag; OnDisable turns off the parent placer's upgrade effect.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class Lake : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private bool didGrantOddity = false;

    private void OnEnable()
    {
        // Destroy is deferred to the end of the frame, so removing children inside this loop does
        // not disturb the iteration.
        foreach(Transform walkingOddity in transform)
        {
            if (walkingOddity.name.Contains("Ingredient"))
            {
                Destroy(walkingOddity.gameObject);
            }
        }

        didGrantOddity = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Both didGrantOddity and lakeLastInteractedDay must allow it: at most one grant per
        // enable and per game day, and none in build mode.
        if (!didGrantOddity && !GameManager.Instance.isBuildModeOn && GameManager.Instance.lakeLastInteractedDay != GameManager.Instance.day)
        {
            // Upgrades take precedence over demo mode: Blooming gives tier 3, Lively tier 2, demo
            // without an upgrade tier 0, otherwise tier 1.
            if (GameManager.Instance.isBloomingLakeUpgradeUsed)
            {
                GrantRandomOddity(3);
            }
            else if (GameManager.Instance.isLivelyLakeUpgradeUsed)
            {
                GrantRandomOddity(2);
            }
            else if (DemoManager.instance.IsDemo())
            {
                GrantRandomOddity(0);
            } 
            else
            {
                GrantRandomOddity(1);
            }

            GameManager.Instance.lakeLastInteractedDay = GameManager.Instance.day;

            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Lake").GetComponent<AudioSource>());

            GameObject alertLake = GameObject.Find("AlertLake");
            if (alertLake != null)
            {
                // Fades the alert out over 0.25 s and only then deactivates it.
                LeanTween.alphaCanvas(alertLake.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
                {
                    alertLake.SetActive(false);
                });
            }
        }
    }

    public void GrantRandomOddity(int tier = 0)
    {
        if (tier == 0)
        {

            // Tier 0 ignores Tier and draws from all oddities, limited to IncludedInDemo in a
            // demo; the int Random.Range excludes its upper bound, so the index stays in range,
            // but an empty list would throw.
            Ingredient randomOddity = DemoManager.instance.IsDemo() ? GameManager.Instance.ingredients.GetIngredientsByType("Oddity").Where(ingredient => ingredient.IncludedInDemo).ToList()[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByType("Oddity").Where(ingredient => ingredient.IncludedInDemo).ToList().Count)] : GameManager.Instance.ingredients.GetIngredientsByType("Oddity")[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByType("Oddity").Count)];
            GameObject instantiatedRandomOddity = Instantiate(GameManager.Instance.ingredientPrefab, transform);
            instantiatedRandomOddity.GetComponent<CanvasGroup>().alpha = 0;
            instantiatedRandomOddity.GetComponent<IngredientInfo>().ingredient = randomOddity;
            // Created under the lake and then reparented with its world position kept, so it
            // appears at the lake before rising.
            instantiatedRandomOddity.transform.SetParent(GameObject.Find("Sanctuary").transform);
            instantiatedRandomOddity.transform.SetAsLastSibling();

            didGrantOddity = true;
            // Fades in and rises to 2 units above the lake over 0.5 s, then starts floating.
            LeanTween.alphaCanvas(instantiatedRandomOddity.GetComponent<CanvasGroup>(), 1, 0.5f);
            LeanTween.moveY(instantiatedRandomOddity, transform.position.y + 2, 0.5f).setOnComplete(() =>
            {
                instantiatedRandomOddity.GetComponent<IngredientInfo>().PlayFloatingAnimation();
            });

            GameManager.Instance.numOfOdditiesFoundInTheLake++;

            // The count lives on GameManager; from the thirtieth find on, each grant requests the
            // achievement.
            if (GameManager.Instance.numOfOdditiesFoundInTheLake >= 30)
            {
                SteamAchievementManager.Instance.Achieve("Achievement16");
            }
        }
        else
        {
            // Same as tier 0 but also filtered to the requested Tier; the filtered list must
            // likewise be non-empty.
            Ingredient randomOddity = DemoManager.instance.IsDemo() ? GameManager.Instance.ingredients.GetIngredientsByType("Oddity").Where(ingredient => ingredient.IncludedInDemo && ingredient.Tier == tier).ToList()[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByType("Oddity").Where(ingredient => ingredient.IncludedInDemo && ingredient.Tier == tier).ToList().Count)] : GameManager.Instance.ingredients.GetIngredientsByType("Oddity").Where(ingredient => ingredient.Tier == tier).ToList()[Random.Range(0, GameManager.Instance.ingredients.GetIngredientsByType("Oddity").Where(ingredient => ingredient.Tier == tier).ToList().Count)];
            GameObject instantiatedRandomOddity = Instantiate(GameManager.Instance.ingredientPrefab, transform);
            instantiatedRandomOddity.GetComponent<CanvasGroup>().alpha = 0;
            instantiatedRandomOddity.GetComponent<IngredientInfo>().ingredient = randomOddity;
            instantiatedRandomOddity.transform.SetParent(GameObject.Find("Sanctuary").transform);
            instantiatedRandomOddity.transform.SetAsLastSibling();

            didGrantOddity = true;
            LeanTween.alphaCanvas(instantiatedRandomOddity.GetComponent<CanvasGroup>(), 1, 0.5f);
            LeanTween.moveY(instantiatedRandomOddity, transform.position.y + 2, 0.5f).setOnComplete(() =>
            {
                instantiatedRandomOddity.GetComponent<IngredientInfo>().PlayFloatingAnimation();
            });

            GameManager.Instance.numOfOdditiesFoundInTheLake++;

            if (GameManager.Instance.numOfOdditiesFoundInTheLake >= 30)
            {
                SteamAchievementManager.Instance.Achieve("Achievement16");
            }

        }

        // The tutorial step fires only when TutorialManager is enabled, one or two crystals have
        // been mined and this is the first lake oddity; it replaces any existing arrow with one at
        // the farming patches.
        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
			if (GameManager.Instance.numOfCrystalsMined == 1 || GameManager.Instance.numOfCrystalsMined == 2)
			{
				if (GameManager.Instance.numOfOdditiesFoundInTheLake == 1)
				{
                    if (GameObject.Find("Arrow(Clone)") != null)
                    {
                        GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                    }
                    TutorialManager.Instance.ShowTutorial(9017);
                    Instantiate(GameManager.Instance.arrowPrefab, GameObject.Find("ArrowSpawnPointFarmingPatches").transform);
                }
			}
		}
    }
    
    private void OnDisable()
    {
        // Requires the parent to carry a SanctuaryUpgradePlacer.
        transform.parent.GetComponent<SanctuaryUpgradePlacer>().DisableUpgradeEffect();
    }
}
