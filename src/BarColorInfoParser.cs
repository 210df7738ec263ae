/*
 * Sets up and runs the cauldron stirring minigame. Start sets an 8 s stir duration, or 6 s when
 * unlockable 101003 is owned. It takes the bar color string from the selected recipe, or else from
 * the potion recipe that matches the cauldron's ingredient slots. It then paints the bar segments
 * from that string and sets the indicator speeds from the recipe. While startTimer is true, Update
 * counts stirTimer up and drains the timer image. When the image is empty, it stops stirring and
 * asks the indicator for the final zone. With the tutorial enabled, Start leaves startTimer false
 * and does not call StartMinigame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BarColorInfoParser : MonoBehaviour
{
    public string barColorInfo;
    public List<string> barPartsInfo = new List<string>();
    public List<GameObject> barParts = new List<GameObject>();
    public GameObject indicator;
    public bool canStir = false;
    private float stirDuration;
    public float stirTimer = 0f;
    public Image timerImage;
    public List<Color> colors = new List<Color>();
    public List<Sprite> colorSprites = new List<Sprite>();
    /// <summary>
    /// Counts how many potion recipes matched the slots, which decides whether the fallback bar
    /// applies.
    /// </summary>
    private int recipesMatched = 0;
    public Transform timer;
    public bool startTimer = false;
    /// <summary>
    /// Set only by slot matching; it supplies the indicator speeds when no recipe was selected.
    /// </summary>
    public int foundRecipeId;

    void Start()
    {
        stirDuration = 8f;
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(101003))
        {
            stirDuration = 6f;
            // With the unlockable, the timer animation also plays at 0.83 speed.
            timer.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().timeScale = 0.83f;
        }
        
        if (!GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            startTimer = true;
        }

        canStir = true;
        if (GameManager.Instance.selectedRecipeId != 0)
        {
            barColorInfo = GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId)
                .BarColorInfo;
        }
        else
        {
            List<GameObject> cauldronIngredientSlotsObjects =
                GameObject.FindGameObjectsWithTag("IngredientSlot").ToList();
            List<string> currentIngredientCombination = new List<string>();
            //Collect the current ingredient combination
            foreach (var cauldronIngredientSlotsObject in cauldronIngredientSlotsObjects)
            {
                if (cauldronIngredientSlotsObject.transform.childCount != 0)
                {
                    currentIngredientCombination.Add(cauldronIngredientSlotsObject.transform.GetChild(0)
                        .GetComponent<IngredientInfo>().ingredientName);
                }
                else
                {
                    // Empty slots add an empty string so that each slot's position lines up with
                    // Ingredient1 to Ingredient3.
                    currentIngredientCombination.Add(string.Empty);
                }
            }

            //Match current setup to an existing recipe in the database
            //then get that recipe objects bar color info
            foreach (var recipe in DemoManager.instance.IsDemo() ? GameManager.Instance.recipes.recipes.Where((Recipe recipe) => recipe.IncludedInDemo && recipe.Type == "Potion") : GameManager.Instance.recipes.recipes.Where((Recipe recipe) => recipe.Type == "Potion"))
            {
                var recipeIngredients = new List<string>()
                {
                    recipe.Ingredient1, recipe.Ingredient2, recipe.Ingredient3
                };
                // A match needs the same count and the same name at each position, so order
                // matters. An empty slot matches only a recipe field that holds an empty string,
                // not null.
                bool recipeMatched = currentIngredientCombination.Count == recipeIngredients.Count;
                for (int i = 0; i < currentIngredientCombination.Count && recipeMatched; i++)
                {
                    if (currentIngredientCombination[i] != recipeIngredients[i])
                    {
                        recipeMatched = false;
                    }
                }

                if (recipeMatched)
                {
                    // If several recipes match, the last one checked sets barColorInfo and
                    // foundRecipeId.
                    recipesMatched++;
                    barColorInfo = GameManager.Instance.recipes.GetRecipeById(recipe.Id).BarColorInfo;
                    foundRecipeId = recipe.Id;
                }

                if (recipesMatched == 0)
                {
                    // "R0-9" paints segments 0 to 9 with the red sprite and marks the no-match
                    // case for the indicator setup below.
                    barColorInfo = "R0-9";
                }
            }
        }

        //Parse bar color info
        barPartsInfo = barColorInfo.Split(";").ToList();
        foreach (var barPartInfo in barPartsInfo)
        {
            // Each part is one letter, a one-digit start, one separator character and a one-digit
            // end. For example, "G3-5" gives colorSprites[0] to segments 3, 4 and 5. Y uses index
            // 1 and R uses index 2, and any other letter leaves the segments unchanged.
            int i = int.Parse(barPartInfo[1].ToString());
            while (i <= int.Parse(barPartInfo[3].ToString()))
            {
                if (barPartInfo[0] == 'Y')
                {
                    barParts[i].GetComponent<Image>().sprite = colorSprites[1];
                }

                if (barPartInfo[0] == 'G')
                {
                    barParts[i].GetComponent<Image>().sprite = colorSprites[0];
                }

                if (barPartInfo[0] == 'R')
                {
                    barParts[i].GetComponent<Image>().sprite = colorSprites[2];
                }

                i++;
            }
        }

        if (GameManager.Instance.selectedRecipeId != 0)
        {
            // Higher recipe speeds give shorter durations. A decrease speed of 0.5 gives 0.05 /
            // 0.5 = 0.1, and an increase force of 2 gives a push of 1 / 2 = 0.5.
            indicator.GetComponent<CauldronMinigameIndicator>().leftStepDuration =
                (float)(0.05 / GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId)
                    .IndicatorDecreaseSpeed);
            indicator.GetComponent<CauldronMinigameIndicator>().pushDuration =
                (float)(1 / GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId)
                    .IndicatorIncreaseForce);
        }
        else if (barColorInfo != "R0-9")
        {
            // A slot-matched recipe supplies the speeds through foundRecipeId. With the fallback
            // bar, the indicator keeps its existing values.
            indicator.GetComponent<CauldronMinigameIndicator>().leftStepDuration =
                (float)(0.05 / GameManager.Instance.recipes.GetRecipeById(foundRecipeId)
                    .IndicatorDecreaseSpeed);
            indicator.GetComponent<CauldronMinigameIndicator>().pushDuration =
                (float)(1 / GameManager.Instance.recipes.GetRecipeById(foundRecipeId)
                    .IndicatorIncreaseForce);
        }

        if (startTimer)
        {
            StartMinigame();
        }
    }

    private void Update()
    {
        // The countdown runs only while startTimer is true and stops once stirTimer reaches
        // stirDuration.
        if (stirTimer < stirDuration && startTimer)
        {
            stirTimer += Time.deltaTime;
            // The fill falls from 1 to 0. After 2 s of an 8 s stir it is 1 - 0.25 = 0.75.
            timerImage.GetComponent<Image>().fillAmount = 1 - Mathf.Clamp01(stirTimer / stirDuration);
            CheckIfStirringIsDone();
        }
    }

    private void CheckIfStirringIsDone()
    {
        // The fill is exactly 0 only on the frame where stirTimer reaches stirDuration. Update
        // stops calling this check afterward, so DetectFinalZone runs once.
        if (timerImage.GetComponent<Image>().fillAmount == 0)
        {
            canStir = false;
            LeanTween.cancel(indicator);
            GameObject.Find("Spoon").GetComponent<SpoonAlt>().isDraggable = false;
            indicator.GetComponent<CauldronMinigameIndicator>().DetectFinalZone();
        }
    }

    public void StartMinigame()
    {
        // StartMinigame does not set startTimer itself. It starts the cauldron loop sound, stops
        // the cauldron hover, starts the indicator moving left, makes the spoon draggable, and
        // plays "bottle-fill" followed by a looping "fill loop".
        GameObject.Find("Audio").transform.Find("CauldronWorking(Loop)").GetComponent<AudioSource>().Play();
        GameObject.Find("Cauldron").GetComponent<HoverAnimation>().enabled = false;
        indicator.GetComponent<CauldronMinigameIndicator>().StartLeftMovement();
        GameObject.Find("Spoon").GetComponent<SpoonAlt>().isDraggable = true;
        timer.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().freeze = false;
        timer.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "bottle-fill", false);
        timer.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.AddAnimation(0, "fill loop", true, 0);
    }
}
