/*
 * Runs a rune-tracing minigame in which the player drags a marker along a path. On enable, the
 * path is read from the children of the object tagged RuneShape, and the tracer is placed at the
 * first point. Each drag step moves the tracer to the pointer in canvas space, then checks its
 * distance to the nearest path point. Straying too far fades the rune to failColor, takes half a
 * star and resets the tracer. Touching a collider tagged PathEnd scores the trace, marks the
 * matching order ready, and one second later grants rewards that depend on unlocks.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PathTracer : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Replaced in OnEnable by the RectTransform of the object named GameCanvas, so any value set
    /// in the Inspector is overwritten.
    /// </summary>
    [Header("Canvas & Path Settings")]
    public RectTransform
        canvasRect; // UI Canvas RectTransform (Set Render Mode to Screen Space - Overlay)

    /// <summary>
    /// Also replaced in OnEnable with Camera.main; both screen-to-local conversions pass this
    /// camera.
    /// </summary>
    public Camera uiCamera; // Set Render Mode to Screen Space - Camera, and assign the main camera
    /// <summary>
    /// OnEnable appends to this list without clearing it. Repeated points leave the
    /// nearest-distance result unchanged.
    /// </summary>
    public List<Vector2> pathPoints; // List of predefined points forming a path

    [Header("Drag Object")]
    public RectTransform tracerUI;

    /// <summary>
    /// Recomputed by every CheckIfOffPath call during a drag.
    /// </summary>
    [Header("Debug")] public bool isOffPath;
    public Color successColor;
    public Color failColor;
    /// <summary>
    /// Set true on enable and false after a failure or a success; OnDrag ignores movement while it
    /// is false.
    /// </summary>
    public bool canDrag;
    /// <summary>
    /// The comparison is strictly greater-than: with 50, a nearest distance of 60 fails, while
    /// exactly 50 still counts as on the path.
    /// </summary>
    public float maxDistance = 50f; // Max allowed deviation from the path (UI pixels)

    /// <summary>
    /// Child order decides the path order, so the first child named with the "Instance" prefix
    /// becomes the start point; other children are skipped. At least one must match, or reading
    /// pathPoints[0] throws.
    /// </summary>
    private void OnEnable()
    {
        canvasRect = GameObject.Find("GameCanvas").GetComponent<RectTransform>();
        uiCamera = Camera.main;
        
        foreach (Transform child in GameObject.FindGameObjectWithTag("RuneShape").transform)
        {
            if (child.name.StartsWith("Instance"))
            {
                pathPoints.Add(child.localPosition);   
            }
        }

        // z is forced to 0 so the tracer sits flat in the rune's plane.
        transform.localPosition = new Vector3(pathPoints[0].x, pathPoints[0].y, 0);

        canDrag = true;
    }

    /// <summary>
    /// Starts the looping trace sound for Curse or Charm recipes; any other type plays nothing. It
    /// then snaps the tracer to the pointer without checking canDrag or IsMouseOnTracer.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Curse")
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("CurseTraceLoop").GetComponent<AudioSource>());
        }
        
        if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Charm")
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("CharmTraceLoop").GetComponent<AudioSource>());
        }
        
        UpdateTracerPosition(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // IsMouseOnTracer reads Input.mousePosition rather than eventData. If the pointer leaves
        // the tracer's rect during a fast drag, the tracer stops following until the pointer is
        // back over it.
        if (canDrag && IsMouseOnTracer()) // Only moves if the mouse is on the object
        {
            UpdateTracerPosition(eventData);
            CheckIfOffPath();
        }
    }

    /// <summary>
    /// Removes the looping trace sound by looking up its clone name; the trace result is decided
    /// elsewhere, not here.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log("Drag ended.");
        
        if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Curse")
        {
            Destroy(GameObject.Find("CurseTraceLoop(Clone)"));
        }
        
        if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Charm")
        {
            Destroy(GameObject.Find("CharmTraceLoop(Clone)"));
        }
    }

    private void UpdateTracerPosition(PointerEventData eventData)
    {
        Vector2 localPoint;
        // If the screen point can't be mapped into canvasRect, the call returns false and the
        // tracer keeps its previous position.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, eventData.position, uiCamera, out localPoint))
        {
            tracerUI.anchoredPosition = localPoint;
        }
    }

    /// <summary>
    /// Measures distance to the points themselves, not to the segments between them. With points
    /// (0,0) and (200,0) and maxDistance 50, a tracer at (100,0) is 100 from both and fails, even
    /// though it sits on the line.
    /// </summary>
    private void CheckIfOffPath()
    {
        Vector2 currPos = tracerUI.anchoredPosition;
        // Starting at float.MaxValue means an empty pathPoints list always counts as off the path.
        float minDist = float.MaxValue;

        foreach (Vector2 point in pathPoints)
        {
            float dist = Vector2.Distance(currPos, point);
            if (dist < minDist)
            {
                minDist = dist;
            }
        }

        isOffPath = minDist > maxDistance;
        
        if (isOffPath)
        {
            // Turning dragging off first keeps further OnDrag calls from repeating the failure
            // handling while the fades run.
            canDrag = false;
            
            GameObject runeShape = GameObject.FindGameObjectWithTag("RuneShape");
            var image = runeShape.GetComponent<Image>();
            if (image != null)
            {
                LeanTween.value(runeShape, color => image.color = color, image.color, failColor, 0.5f);
            }
            
            Debug.Log("TRACING FAILED!");
            
            if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Curse")
            {
                Destroy(GameObject.Find("CurseTraceLoop(Clone)"));
            }
            
            if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Charm")
            {
                Destroy(GameObject.Find("CharmTraceLoop(Clone)"));
            }

            // Fades the tracer out over 0.25 s, then takes half a star and moves the tracer back
            // to the first path point. Its first child is hidden until the fade back in completes
            // and the rune colour returns to white.
            LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0, .25f).setOnComplete(() =>
            {
                GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().UpdateStarRating(-.5f);
                gameObject.SetActive(false);
                transform.position = pathPoints[0];
                transform.GetChild(0).gameObject.SetActive(false);
                LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1, .25f).setOnComplete(() =>
                {
                    gameObject.SetActive(true);
                    transform.GetChild(0).gameObject.SetActive(true);
                    
                    GameObject runeShape = GameObject.FindGameObjectWithTag("RuneShape");
                    var image = runeShape.GetComponent<Image>();
                    if (image != null)
                    {
                        LeanTween.value(runeShape, color => image.color = color, image.color, Color.white, 0.5f);
                    }
                });
            });
        }
    }

    /// <summary>
    /// Only a collider tagged PathEnd counts as finishing; contact with any other trigger is
    /// ignored.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("PathEnd"))
        {
            Debug.Log("SUCCESS!");
            
            if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Curse")
            {
                Destroy(GameObject.Find("CurseTraceLoop(Clone)"));
            }
            
            if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Charm")
            {
                Destroy(GameObject.Find("CharmTraceLoop(Clone)"));
            }
            
            // Runs after the loop sound is destroyed, so the completion sound of the same recipe
            // type replaces it.
            if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Curse")
            {
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("CurseTraceComplete").GetComponent<AudioSource>());
            }
            
            if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Charm")
            {
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("CharmTraceComplete").GetComponent<AudioSource>());
            }
            
            // Stops further tracing and disables the close button so the panel stays open while
            // the result is processed.
            canDrag = false;
            GameObject.Find("CloseButton").GetComponent<Button>().interactable = false;
            
            // The idol chosen in the enchantment minigame is compared as a string with the recipe
            // type; a mismatch costs a full star.
            if (GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().currentIdol !=
                GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type)
            {
                GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().UpdateStarRating(-1);
            }

            // The unlock bonuses stack. For example, a Charm with both 101002 and 100703 unlocked
            // gains 0.5 + 1 = 1.5 stars before rounding.
            if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100803) &&
                GameManager.Instance.ingredientsBuffer.Contains(2013))
            {
                GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().UpdateStarRating(1);
            }
            
            if (UnlockablesManager.Instance.unlockedUnlockables.Contains(101002))
            {
                GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().UpdateStarRating(0.5f);
            }

            if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Charm" &&
                UnlockablesManager.Instance.unlockedUnlockables.Contains(100703))
            {
                GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().UpdateStarRating(1);
            }
            
            // The rating copied into the order below is read only after these two calls.
            GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().HalfRoundRating();
            GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().UpdateStarRating(0);

            // A matching order must exist and still be unready, because the result is used without
            // a null check.
            GameObject recipeToSetToReady = GameManager.Instance.activeOrders
                .Where(order => order.GetComponent<RecipeInfo>().uniqueOrderId == GameManager.Instance.selectedRecipeUniqueOrderId &&
                        order.GetComponent<RecipeInfo>().isReady == false).FirstOrDefault();

            recipeToSetToReady.GetComponent<RecipeInfo>().isReady = true;
            recipeToSetToReady.GetComponent<RecipeInfo>().starRating = GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().rating;
            // Builds TextMeshPro rich text: the recipe name in white plus a type sprite, then the
            // description with "/z" turned into a comma and full-width punctuation into ASCII.
            // Days left, gold offered and the star rating text follow on separate lines.
            recipeToSetToReady.GetComponent<ReactToPointer>().TooltipMessage =
                "<color=white>" + recipeToSetToReady.GetComponent<RecipeInfo>().localizedRecipeName + "</color> " + "<sprite name=" + recipeToSetToReady.GetComponent<RecipeInfo>().recipe.Type + ">" + "<br>" +
                recipeToSetToReady.GetComponent<RecipeInfo>().localizedRecipeDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "<br>" +
                "<sprite name=days_left>" + recipeToSetToReady.GetComponent<RecipeInfo>().daysLeft.ToString() + " " +
                "<sprite name=gold_offered>" + recipeToSetToReady.GetComponent<RecipeInfo>().goldOffered.ToString() + "<br>" +
                recipeToSetToReady.GetComponent<RecipeInfo>().GetStarRatingText(recipeToSetToReady.GetComponent<RecipeInfo>().starRating);
            
            GameManager.Instance.numOfCustomerItemsEnchanted++;

            // From the 30th success on, every success calls Achieve again.
            if (GameManager.Instance.numOfCustomerItemsEnchanted >= 30)
            {
                SteamAchievementManager.Instance.Achieve("Achievement25");
            }
            
            GameManager.Instance.ordersCraftedToday.Add(recipeToSetToReady);
            
            // The rating must equal exactly 5, so 4.5 does not qualify. One non-empty ingredient
            // name from the order is picked at random, and the first inventory ingredient with
            // that name is returned, one unit.
            if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100502) && Random.Range(0, 10) < 10 && recipeToSetToReady.GetComponent<RecipeInfo>().starRating == 5)
            {
                List<string> nonEmptyIngredients = recipeToSetToReady.GetComponent<RecipeInfo>().ingredientsInfo
                    .Where(ingredient => !string.IsNullOrEmpty(ingredient)).ToList();
                
                if (nonEmptyIngredients.Count > 0)
                {
                    string randomIngredientName = nonEmptyIngredients[Random.Range(0, nonEmptyIngredients.Count)];
            
                    Ingredient returnedIngredient = GameManager.Instance.ingredients.ingredients
                        .Where(ingredient => ingredient.Name == randomIngredientName).FirstOrDefault();
                    
                    if (returnedIngredient != null)
                    {
                        GameManager.Instance.AddIngredientToInventory(returnedIngredient.Id, 1);
                    }
                }
            }

            GameObject runeShape = GameObject.FindGameObjectWithTag("RuneShape");
            var image = runeShape.GetComponent<Image>();
            if (image != null)
            {
                LeanTween.value(runeShape, color => image.color = color, image.color, successColor, 0.5f);
            }

            // Runs in parallel with the delayed call below; the one-second delay does not wait for
            // this fade.
            LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0, .25f).setOnComplete((() =>
            {
                gameObject.SetActive(false);
            }));
            
            // Runs one second after success. It clears the ingredient buffer, closes the minigame
            // panel if its clone exists, then applies rewards.
            LeanTween.delayedCall(1, () =>
            {
                GameManager.Instance.ingredientsBuffer.Clear();

                if (GameObject.Find("MinigamePanel(Clone)") != null)
                {
                    GameObject.Find("MinigamePanel").GetComponent<CloseButton>().ClosePanel();
                }

                // Curse recipes with 100302 unlocked give +1 reputation and Charm recipes with
                // 100602 unlocked give +5 gold. The type is a single value, so at most one of the
                // two is non-zero.
                int repChangeAmount = 0;
                int goldChangeAmount = 0;
                
                if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Curse")
                {
                    if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100302))
                    {
                        repChangeAmount += 1;
                    }
                }
                
                if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Charm")
                {
                    if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100602))
                    {
                        goldChangeAmount += 5;
                    }
                }
                
                // Totals and their texts are updated even when the change is zero.
                GameManager.Instance.reputationAmount += repChangeAmount;
                GameManager.Instance.UpdateReputationAmountText();
                
                GameManager.Instance.goldAmount += goldChangeAmount;
                GameManager.Instance.UpdateGoldAmountText();

                // Each gain spawns an indicator showing, for example, "+ 1" in light green, sized
                // 100 by 100. It rises to local y 3 over 0.5 s and then fades and destroys itself.
                if (repChangeAmount > 0)
                {
                    var repChangeIndicatorInstance =
                        Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab,
                            GameObject.Find("MagicCircleRepSpot").transform);
                    repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                    repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ " + repChangeAmount;
                    repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255);
                    LeanTween.moveLocalY(repChangeIndicatorInstance, 3, 0.5f).setOnComplete(() =>
                    {
                        repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                    });
                }

                if (goldChangeAmount > 0)
                {
                    var goldChangeIndicatorInstance =
                        Instantiate(GameManager.Instance.goldChangeIndicatorInPlacePrefab,
                            GameObject.Find("MagicCircleGoldSpot").transform);
                    goldChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                    goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ " + goldChangeAmount;
                    goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255);
                    LeanTween.moveLocalY(goldChangeIndicatorInstance, 3, 0.5f).setOnComplete(() =>
                    {
                        goldChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                    });
                }
            });
        }
    }

    /// <summary>
    /// Maps the mouse into tracerUI's own local space and tests it against the rect; if the mapping
    /// fails it returns false.
    /// </summary>
    public bool IsMouseOnTracer()
    {
        Vector2 mousePos = Input.mousePosition;
        Vector2 localPoint;
        
        // Convert mouse position to local space of tracerUI
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(tracerUI, mousePos, uiCamera, out localPoint))
        {
            return tracerUI.rect.Contains(localPoint);
        }
        return false;
    }
}
