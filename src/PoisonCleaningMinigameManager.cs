/*
 * Runs the poison cleaning minigame for one customer item. Start may show a one-time poison
 * message, sets the item's sprite from customerItemId, and hides the item's children for "Apply"
 * recipes. CheckIfCompleted does work only when counter equals 10: it plays a sound, may grant a
 * bonus ingredient, marks the matching order ready with its star rating and a rebuilt tooltip,
 * updates the cleaning count, and records the order as crafted today. One second later it releases
 * the hand, closes the minigame panel if one is open, and with unlockable 101102 awards reputation
 * and gold with floating indicators.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using TwoPm.TooltipDemo;

public class PoisonCleaningMinigameManager : MonoBehaviour
{
    public GameObject customerItem;
    public int customerItemId;
    /// <summary>
    /// CheckIfCompleted reacts only when this equals exactly 10; a value of 9 or 11 does nothing.
    /// </summary>
    public int counter;
    public bool alreadyAddedIngredient;

    public string state;

    public GameObject sponge;
    public GameObject platform;
    public GameObject odditiesBox;

    void Start()
    {
        // Shown at most once: didShowPoisonMessage is set right after, and the message appears
        // only for games started with the tutorial.
        if (GameManager.Instance.didStartWithTutorial == true && GameManager.Instance.didShowPoisonMessage == false)
        {
            Instantiate(GameManager.Instance.poisonMessagePrefab, GameObject.Find("CraftingStation").transform);
            GameManager.Instance.didShowPoisonMessage = true;
        }

        alreadyAddedIngredient = false;

        // customerItemId is read in Start, so it has to be set before Start runs, for example
        // straight after Instantiate.
        customerItem.GetComponent<Image>().sprite = GameManager.Instance.customerItems.GetCustomerItemById(customerItemId).EnchantmentImage;

        // For "Apply" recipes every direct child of the item is made fully transparent.
        if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Apply")
        {
            foreach (Transform item in customerItem.transform)
            {
                item.GetComponent<CanvasGroup>().alpha = 0f;
            }
        }
    }

    public void CheckIfCompleted()
    {
        if (counter == 10)
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("ZemzemComplete").GetComponent<AudioSource>());

            // Random.Range(0, 100) with ints gives 0 to 99, so < 40 is a 40% chance, and it
            // applies only when unlockable 100702 is unlocked; the bonus is one unit of ingredient
            // 2016.
            if (UnityEngine.Random.Range(0, 100) < 40 && UnlockablesManager.Instance.unlockedUnlockables.Contains(100702))
            {
                var ingredient = GameManager.Instance.ingredients.ingredients.Where(ingredient => ingredient.Id == 2016).FirstOrDefault();
                GameManager.Instance.AddIngredientToInventory(ingredient.Id, 1);
            }

            // Matches on the unique order id and skips orders already marked ready.
            var completedRecipe = GameManager.Instance.activeOrders.Where(order => order.GetComponent<RecipeInfo>().uniqueOrderId == GameManager.Instance.selectedRecipeUniqueOrderId && order.GetComponent<RecipeInfo>().isReady == false).FirstOrDefault();

            completedRecipe.GetComponent<RecipeInfo>().isReady = true;
            // The rating is read from the StarRating clone that is on screen when the minigame
            // completes.
            completedRecipe.GetComponent<RecipeInfo>().starRating = GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().rating;
            // TMP rich text: the name in white, a sprite named after the recipe type, then on new
            // lines the description, days left with gold offered, and the star text. In the
            // description "/z" becomes a comma and full-width punctuation becomes its ASCII form.
            completedRecipe.GetComponent<ReactToPointer>().TooltipMessage =
                "<color=white>" + completedRecipe.GetComponent<RecipeInfo>().localizedRecipeName + "</color> <sprite name=" + completedRecipe.GetComponent<RecipeInfo>().recipe.Type + ">"
                + "<br>" + completedRecipe.GetComponent<RecipeInfo>().localizedRecipeDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";")
                + "<br><sprite name=days_left>" + completedRecipe.GetComponent<RecipeInfo>().daysLeft.ToString()
                + " <sprite name=gold_offered>" + completedRecipe.GetComponent<RecipeInfo>().goldOffered.ToString()
                + "<br>" + completedRecipe.GetComponent<RecipeInfo>().GetStarRatingText(completedRecipe.GetComponent<RecipeInfo>().starRating);

            // Only "Cleanse" and "Apply" recipes add to the count, but the achievement test below
            // runs on every completion and repeats each time once the count is 30 or more.
            if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Cleanse" || GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Apply")
            {
                GameManager.Instance.numOfPoisonedItemsCleaned++;
            }

            if (GameManager.Instance.numOfPoisonedItemsCleaned >= 30)
            {
                SteamAchievementManager.Instance.Achieve("Achievement26");
            }

            GameManager.Instance.ordersCraftedToday.Add(completedRecipe);

            // Runs one second after completion.
            LeanTween.delayedCall(1f, () =>
            {
                GameManager.Instance.hasItemInHand = false;

                if (GameObject.Find("MinigamePanel(Clone)") != null)
                {
                    GameObject.Find("MinigamePanel").GetComponent<CloseButton>().ClosePanel();
                }

                if (UnlockablesManager.Instance.unlockedUnlockables.Contains(101102) == true)
                {
                    // The bonus is +2 reputation and +5 gold. Each indicator gets light green "+
                    // 2" or "+ 5" text, rises to local y 3 over 0.5 s, then fades and is
                    // destroyed.
                    GameManager.Instance.reputationAmount += 2;
                    GameManager.Instance.UpdateReputationAmountText();

                    GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, GameObject.Find("WaterBowlRepSpot").transform);
                    repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                    repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+"+" "+2;
                    repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255);
                    LeanTween.moveLocalY(repChangeIndicatorInstance, 3f, 0.5f).setOnComplete(() =>
                    {
                        repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                    });

                    GameManager.Instance.goldAmount += 5;
                    GameManager.Instance.UpdateGoldAmountText();

                    GameObject goldChangeIndicatorInstance = Instantiate(GameManager.Instance.goldChangeIndicatorInPlacePrefab, GameObject.Find("WaterBowlGoldSpot").transform);
                    goldChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                    goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+" + " " + 5;
                    goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255);
                    LeanTween.moveLocalY(goldChangeIndicatorInstance, 3f, 0.5f).setOnComplete(() =>
                    {
                        goldChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                    });
                }
            });
        }
    }
}
