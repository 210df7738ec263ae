/*
 * Builds and runs the brewing panel's slot row, scoring and teardown. Start lays out ingredient
 * slots, plus signs, an arrow and a result slot, sized to the selected order's non-empty
 * ingredients or fixed at three for free-form brewing. CheckRecipeAccuracy waits briefly and then
 * grades what the player put in the slots: against the selected order with a star rating, or
 * against every potion recipe. InstantiateCauldronMinigame and CloseRecipeProgressPanel share
 * GameManager flags such as canOpenIngredientSelectionPanel: the first clears it when brewing
 * starts and the second sets it again when the panel closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RecipeProgressPanel : MonoBehaviour
{
    public GameObject ingredientSlotPrefab;
    public GameObject resultSlotPrefab;
    public GameObject plusPrefab;
    public GameObject arrowPrefab;
    public GameObject cauldronMinigamePrefab;
    public GameObject starRating;
    public Transform activeRecipeDisplayPoint;
    public GameObject startBrewingButton;
    public GameObject closeButton;

    /// <summary>
    /// While the tutorial runs, the panel can't be closed, and the two ingredient boxes stop taking
    /// raycasts, so clicks on them are not picked up.
    /// </summary>
    void OnEnable()
    {
        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            closeButton.GetComponent<Button>().interactable = false;
            GameObject.Find("Oddities Box").GetComponent<Image>().raycastTarget = false;
            GameObject.Find("Minerals Box").GetComponent<Image>().raycastTarget = false;
        }
    }

    /// <summary>
    /// The non-empty ingredient count sets the layout, with a plus between slots and an arrow and
    /// result slot after the last. For example, two ingredients give slot, plus, slot, arrow,
    /// result, and a count of zero adds nothing.
    /// </summary>
    void Start()
    {
        if (GameManager.Instance.selectedRecipeId != 0)
        {
            starRating.GetComponent<CanvasGroup>().alpha = 1;
            GameObject activeRecipe = GameManager.Instance.activeOrders
                .Where(recipe => recipe.GetComponent<RecipeInfo>().id == GameManager.Instance.selectedRecipeId)
                .FirstOrDefault();
            for (int i = 0; i < activeRecipe.GetComponent<RecipeInfo>().ingredientsInfo
                .Where(ingredient => ingredient != String.Empty)
                .ToList().Count; i++)
            {
                Instantiate(ingredientSlotPrefab, transform);
                if (i < activeRecipe.GetComponent<RecipeInfo>().ingredientsInfo
                .Where(ingredient => ingredient != String.Empty)
                .ToList().Count - 1)
                {
                    Instantiate(plusPrefab, transform);
                }
                if (i == activeRecipe.GetComponent<RecipeInfo>().ingredientsInfo
                .Where(ingredient => ingredient != String.Empty)
                .ToList().Count - 1)
                {
                    Instantiate(arrowPrefab, transform);
                    Instantiate(resultSlotPrefab, transform);
                }
            }
        }
        else
        {
            // free-form brewing: always three ingredient slots
            starRating.GetComponent<CanvasGroup>().alpha = 0f;
            starRating.GetComponent<CanvasGroup>().blocksRaycasts = false;
            startBrewingButton.SetActive(true);
            for (int i = 0; i < 3; i++)
            {
                Instantiate(ingredientSlotPrefab, transform);
                if (i < 2)
                {
                    Instantiate(plusPrefab, transform);
                }
                if (i == 2)
                {
                    Instantiate(arrowPrefab, transform);
                    Instantiate(resultSlotPrefab, transform);
                }
            }

        }
    }

    /// <summary>
    /// Hands refunding to GameManager.ProcessIngredientBuffer; what it returns or clears is decided
    /// there.
    /// </summary>
    public void RefundIngredients()
    {
        GameManager.Instance.ProcessIngredientBuffer();
    }

    /// <summary>
    /// Clears the brewing state and fades out whatever the brewing steps left in the scene before
    /// the panel itself is removed. GameObject.Find only finds active objects, so anything already
    /// inactive is left as it is.
    /// </summary>
    public void CloseRecipeProgressPanel()
    {
        GameManager.Instance.isBrewingPotion = false;
        
        // revert cauldron back to idle color
        StartCoroutine(GameManager.Instance.LerpColor(GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().color,
            GameManager.Instance.originalCauldronColor, 0.25f, c => GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().color = c));

        // Only the first matching arrow is found and faded here.
        if (GameObject.Find("Arrow(Clone)") != null)
        {
            GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        }

        if (GameObject.Find("PestleTargetPrefab(Clone)") != null)
        {
            // Dragging is turned off before the target fades, so the pestle can't be used while
            // its target disappears.
            GameObject.Find("Pestle").GetComponent<Pestle>().isDraggable = false;
            GameObject.Find("PestleTargetPrefab(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        }

        if (GameObject.Find("CauldronStirringMinigame(Clone)") != null)
        {
            // Stopping the stirring minigame also puts the cauldron back to its looping idle
            // animation and stops the looping cauldron sound.
            GameObject.Find("Spoon").GetComponent<SpoonAlt>().isDraggable = false;
            GameObject.Find("CauldronStirringMinigame(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "idle", true);
            GameObject.Find("Audio").transform.Find("CauldronWorking(Loop)").GetComponent<AudioSource>().Stop();
        }

        // The name check only decides whether to look at all; every object tagged PileOfDust is
        // then faded, not just the one found by name.
        if (GameObject.Find("PileOfDust(Clone)") != null)
        {
            foreach (GameObject pileOfDust in GameObject.FindGameObjectsWithTag("PileOfDust"))
            {
                pileOfDust.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            }
        }

        // close grimoire if it was open
        if(GameObject.Find("GrimoireDoodle(Clone)") != null)
        {
            GameObject.Find("GrimoireDoodle(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        }

        // The parent canvas fades over a quarter second and is destroyed only when the tween
        // completes.
        LeanTween.alphaCanvas(transform.parent.gameObject.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
        {
            Destroy(transform.parent.gameObject); // destroy parent canvas
        });
        // This flag is set right away, so the ingredient selection panel can open again while the
        // fade is still running.
        GameManager.Instance.canOpenIngredientSelectionPanel = true;
    }

    /// <summary>
    /// The tutorial step is shown at once, while the grading coroutine is still in its
    /// quarter-second wait.
    /// </summary>
    public void CheckRecipeAccuracy()
    {
        StartCoroutine(CheckRecipeAccuracyCoroutine());
        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            TutorialManager.Instance.ShowTutorial(9027);
        }
    }

    /// <summary>
    /// Only the first pile of dust found by name is faded here.
    /// </summary>
    public void InstantiateCauldronMinigame()
    {
        if (GameObject.Find("PileOfDust(Clone)") != null)
        {
            GameObject.Find("PileOfDust(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        }

        // Blocks the ingredient selection panel and the start button so brewing can't be started
        // twice; CloseRecipeProgressPanel sets the flag again.
        GameManager.Instance.canOpenIngredientSelectionPanel = false;
        transform.Find("StartBrewingButton").GetComponent<Button>().interactable = false;
        GameObject cauldronMinigame = Instantiate(cauldronMinigamePrefab, GameObject.Find("CraftingStation").transform);
        // The minigame starts fully transparent and fades in over a quarter second.
        cauldronMinigame.GetComponent<CanvasGroup>().alpha = 0f;

        LeanTween.alphaCanvas(cauldronMinigame.GetComponent<CanvasGroup>(), 1f, 0.25f);
    }

    private IEnumerator CheckRecipeAccuracyCoroutine()
    {
        yield return new WaitForSeconds(0.25f);   // give a quarter of a second for some of the first animations to play

        // In order mode, slot i is checked against the order's i-th non-empty ingredient. A match
        // turns the slot green and adds 0.75 stars; a wrong or empty slot turns it red and takes
        // 1.5. For example, three ingredients with two right give 0.75 + 0.75 − 1.5 = 0 before any
        // bonus.
        if (GameManager.Instance.selectedRecipeId != 0)
        {
            List<string> recipeIngredientNames = GameManager.Instance.activeOrders
                .Where(order => order.GetComponent<RecipeInfo>().id == GameManager.Instance.selectedRecipeId)
                .FirstOrDefault().GetComponent<RecipeInfo>().ingredientsInfo
                .Where(ingredient => ingredient != String.Empty)
                .ToList();

            List<GameObject> ingredientSlots = GameObject.FindGameObjectsWithTag("IngredientSlot").ToList();
            for (int i = 0; i < recipeIngredientNames.Count; i++)
            {
                if (ingredientSlots[i].transform.childCount != 0 && recipeIngredientNames[i] == ingredientSlots[i].transform.GetChild(0).GetComponent<IngredientInfo>().ingredientName)
                {
                    ingredientSlots[i].GetComponent<Image>().color = Color.green;
                    starRating.GetComponent<StarRating>().UpdateStarRating(0.75f);
                }
                else
                {
                    ingredientSlots[i].GetComponent<Image>().color = Color.red;
                    starRating.GetComponent<StarRating>().UpdateStarRating(-1.5f);
                }
            }

            // The result slot always shows the ordered recipe, whether or not the ingredients were
            // right; only its colour reports success.
            GameObject recipe = Instantiate(GameManager.Instance.recipePrefab, GameObject.FindGameObjectWithTag("ResultSlot").transform);
            recipe.GetComponent<RecipeInfo>().recipe = GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId);
            recipe.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);

            // The cauldron changes colour only if the recipe's Color string parses as an HTML
            // colour; otherwise it keeps its current colour.
            if (ColorUtility.TryParseHtmlString(recipe.GetComponent<RecipeInfo>().recipe.Color, out Color resultColor))
            {
                StartCoroutine(GameManager.Instance.LerpColor(GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().color, resultColor, 0.25f, c => GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().color = c));
            }

            recipe.GetComponent<CanvasGroup>().alpha = 0f;
            LeanTween.alphaCanvas(recipe.GetComponent<CanvasGroup>(), 1f, 0.25f);
            // The result is green only when every tagged slot was marked green.
            if (ingredientSlots.All(slot => slot.GetComponent<Image>().color == Color.green))
            {
                GameObject.FindGameObjectWithTag("ResultSlot").GetComponent<Image>().color = Color.green;
            }
            else
            {
                GameObject.FindGameObjectWithTag("ResultSlot").GetComponent<Image>().color = Color.red;
            }

            // Random.Range with ints excludes the upper bound, so this draws 0 to 99 and the five
            // values 0 to 4 give a 5% chance of forcing green. Only the colour changes; the star
            // rating is left alone.
            if (GameManager.Instance.activeRitualId == 6202 && UnityEngine.Random.Range(0,100) < 5)
            {
                GameObject.FindGameObjectWithTag("ResultSlot").GetComponent<Image>().color = Color.green;
            }

            // Each owned unlockable adds a whole star on top of the per-slot score; the second
            // also needs ingredient 2013 in the ingredient buffer.
            if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100903))
            {
                starRating.GetComponent<StarRating>().UpdateStarRating(1f);
            }

            if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100803))
            {
                if (GameManager.Instance.ingredientsBuffer.Contains(2013))
                {
                    starRating.GetComponent<StarRating>().UpdateStarRating(1f);
                }
            }

            // The rating is rounded only after all adjustments, so bonuses and penalties add up
            // before rounding.
            starRating.GetComponent<StarRating>().HalfRoundRating();
        }
        else
        {
        // In free-form mode, an empty slot is recorded as an empty string, so the list keeps one
        // entry per slot in position order.
        List<GameObject> ingredientSlots = GameObject.FindGameObjectsWithTag("IngredientSlot").ToList();
        List<string> receivedIngredients = new List<string>();
        foreach (GameObject slot in ingredientSlots)
        {
            if (slot.transform.childCount != 0)
            {
                receivedIngredients.Add(slot.transform.GetChild(0).GetComponent<IngredientInfo>().ingredientName);
            }
            else
            {
                receivedIngredients.Add(string.Empty);
            }
        }
        
        // In the demo, only potion recipes marked IncludedInDemo can be matched.
        List<Recipe> allPotionRecipes = DemoManager.instance.IsDemo() ? GameManager.Instance.recipes.recipes
                .Where(recipe => recipe.IncludedInDemo == true && recipe.Type == "Potion").ToList()
                : GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Potion").ToList();
        foreach (Recipe recipe in allPotionRecipes)
        {
            List<string> recipeIngredients = new List<string> { recipe.Ingredient1, recipe.Ingredient2, recipe.Ingredient3 };
            // A match needs the same count and equal strings at each position, so order matters.
            // An empty slot matches only an ingredient that is exactly an empty string, because ""
            // is not equal to null. For example, A, B, empty matches a recipe of A, B, "".
            bool match = receivedIngredients.Count == recipeIngredients.Count;
            for (int i = 0; i < receivedIngredients.Count && match; i++)
            {
                if (receivedIngredients[i] != recipeIngredients[i])
                {
                    match = false;
                }
            }
            if (match)
            {
                // The first matching recipe ends the search. An unlocked potion scores one star
                // for each filled slot and turns green; a recipe the player hasn't unlocked is
                // shown in yellow with no change to the rating.
                if (GameManager.Instance.unlockedPotions.Contains(recipe.Name))
                    {
                        // green
                        GameObject recipeResult = Instantiate(GameManager.Instance.recipePrefab, GameObject.FindGameObjectWithTag("ResultSlot").transform);
                        recipeResult.GetComponent<RecipeInfo>().recipe = recipe;
                        recipeResult.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);

                        if (ColorUtility.TryParseHtmlString(recipeResult.GetComponent<RecipeInfo>().recipe.Color, out Color resultColor))
                        {
                            StartCoroutine(GameManager.Instance.LerpColor(GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().color, resultColor, 0.25f, c => GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().color = c));
                        }

                        recipeResult.GetComponent<CanvasGroup>().alpha = 0f;
                        LeanTween.alphaCanvas(recipeResult.GetComponent<CanvasGroup>(), 1f, 0.25f);

                        for (int i = 0; i < ingredientSlots.Count; i++)
                        {
                            if (ingredientSlots[i].transform.childCount != 0)
                            {
                                ingredientSlots[i].GetComponent<Image>().color = Color.green;
                                starRating.GetComponent<StarRating>().UpdateStarRating(1f);
                            }
                        }
                        
                        GameObject.FindGameObjectWithTag("ResultSlot").GetComponent<Image>().color = Color.green;
                        starRating.GetComponent<StarRating>().HalfRoundRating();
                        break;
                    }
                    else
                    {
                        // yellow
                        GameObject recipeResult = Instantiate(GameManager.Instance.recipePrefab, GameObject.FindGameObjectWithTag("ResultSlot").transform);
                        recipeResult.GetComponent<RecipeInfo>().recipe = recipe;
                        recipeResult.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);

                        if (ColorUtility.TryParseHtmlString(recipeResult.GetComponent<RecipeInfo>().recipe.Color, out Color resultColor))
                        {
                            StartCoroutine(GameManager.Instance.LerpColor(GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().color, resultColor, 0.25f, c => GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().color = c));
                        }

                        recipeResult.GetComponent<CanvasGroup>().alpha = 0f;
                        LeanTween.alphaCanvas(recipeResult.GetComponent<CanvasGroup>(), 1f, 0.25f);

                        for (int i = 0; i < ingredientSlots.Count; i++)
                        {
                            if (ingredientSlots[i].transform.childCount != 0)
                            {
                                ingredientSlots[i].GetComponent<Image>().color = Color.yellow;
                            }
                        }
                        GameObject.FindGameObjectWithTag("ResultSlot").GetComponent<Image>().color = Color.yellow;
                        break;
                    }
                }
            }
                
        // An empty result slot means no recipe matched, so a dangerous experiment result is shown,
        // the cauldron moves to a fixed dark colour, and the filled slots and the result turn red.
        if (GameObject.FindGameObjectWithTag("ResultSlot").transform.childCount == 0)
        {
            GameObject accidentResult = Instantiate(GameManager.Instance.dangerousExperimentPrefab, GameObject.FindGameObjectWithTag("ResultSlot").transform);
            accidentResult.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);

            if (ColorUtility.TryParseHtmlString("#4D4C51", out Color resultColor))
            {
                StartCoroutine(GameManager.Instance.LerpColor(GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().color, resultColor, 0.25f, c => GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().color = c));
            }

            accidentResult.GetComponent<CanvasGroup>().alpha = 0f;
            LeanTween.alphaCanvas(accidentResult.GetComponent<CanvasGroup>(), 1f, 0.25f);
            for (int i = 0; i < ingredientSlots.Count; i++)
                {
                    if (ingredientSlots[i].transform.childCount != 0)
                    {
                        ingredientSlots[i].GetComponent<Image>().color = Color.red;
                    }
                }
                GameObject.FindGameObjectWithTag("ResultSlot").GetComponent<Image>().color = Color.red;
            }
        }
    }
}
