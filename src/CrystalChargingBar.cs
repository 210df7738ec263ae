/*
 * Runs one round of the wand-charging timing minigame: an indicator ping-pongs along a bar, and
 * the player clicks while it overlaps a randomly placed target zone. Start fades the bar in and
 * sets the indicator moving. Each round's zone shrinks with the number of hits already stored on
 * the WandCharger found as Wand(Clone). A hit destroys this bar and either asks the WandCharger
 * for the next round or finishes once enough hits are counted. Finishing marks the selected order
 * ready with its star rating and uses up its ingredients, or, in the new minigame mode, spawns a
 * gem. A miss shakes the bar and lowers the rating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CrystalChargingBar : MonoBehaviour, IPointerClickHandler
{
    public Transform targetZone;
    public GameObject indicator;
    public Transform top;
    public Transform bottom;
    public GameObject starParticle;
    public List<AudioSource> wandUISounds = new List<AudioSource>();
    public GameObject timeSkipperButton;
    
    // Parameters for target zone size adjustment
    private float initialTargetZoneSize = 225f;
    /// <summary>
    /// Each stored hit multiplies the zone height by this factor.
    /// </summary>
    private float sizeReductionFactor = 0.67f;

    private void Start()
    {
        // Gathers every child of the Audio object whose name starts with WandUI as the pool of hit
        // sounds.
        foreach (Transform audioSource in GameObject.Find("Audio").transform)
        {
            if (audioSource.name.StartsWith("WandUI"))
            {
                wandUISounds.Add(audioSource.GetComponent<AudioSource>());
            }
        }

        // Starts invisible; the indicator begins moving only after the 0.25 s fade-in, and earlier
        // clicks are ignored because OnPointerClick requires an active tween on it.
        GetComponent<CanvasGroup>().alpha = 0;
        AdjustTargetZoneSize();
        
        LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1f, 0.25f).setOnComplete(() =>
        {
            int tier = GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Tier;
            // Higher recipe tiers move faster: tier 1 takes 1.5 s per leg, tier 3 takes 1.0 s.
            LeanTween.move(indicator, bottom, 1.75f - tier * 0.25f).setLoopPingPong();
        });
        
        // Activate or deactivate the "Use your time skipper" button
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(101103))
        {
            // Revealed only when unlockable 101103 is unlocked; nothing here hides it otherwise.
            timeSkipperButton.SetActive(true);
        }
    }
    
    // Method to adjust the target zone size based on the number of successful hits
    private void AdjustTargetZoneSize()
    {
        // Requires a Wand(Clone) with a WandCharger in the scene.
        var numberOfSuccessfulHits = GameObject.Find("Wand(Clone)").GetComponent<WandCharger>().numOfSuccessfulHits;
        // Height = 225 × 0.67^hits: 225 for the first round, 150.75 after one hit and about 101
        // after two.
        var targetZoneSize = initialTargetZoneSize * Mathf.Pow(sizeReductionFactor, numberOfSuccessfulHits);
        var rectTransform = targetZone.GetComponent<RectTransform>();
        // The visual rect and the BoxCollider2D get the same height, so the drawn zone matches
        // where the indicator's trigger registers.
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, targetZoneSize);
        var boxCollider = targetZone.GetComponent<BoxCollider2D>();
        boxCollider.size = new Vector2(boxCollider.size.x, targetZoneSize);
        // The integer Range excludes its max, so the zone's local y is any whole value from -350
        // to 350.
        targetZone.localPosition = new Vector2(0, UnityEngine.Random.Range(-350, 351));
    }
    
    // Method to charge the wand automatically if the player bought the upgrade from the skill tree and clicked the "Skip with your time skipper" button
    public void ChargeWandAutomatically()
    {
        // Sets the hit count to 2 directly rather than adding to it, then ends with a gem without
        // touching orders or the star rating.
        GameObject.Find("Wand(Clone)").GetComponent<WandCharger>().numOfSuccessfulHits = 2;
        GameObject.Find("Wand(Clone)").GetComponent<WandCharger>().UpdateWandImage();
        LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() => { Destroy(gameObject); });
        // Disabled at once so the button cannot be clicked again during its 0.25 s fade.
        timeSkipperButton.GetComponent<Button>().interactable = false;
        LeanTween.alphaCanvas(timeSkipperButton.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() => { timeSkipperButton.SetActive(false); });
        LeanTween.delayedCall(0.4f, () =>
        {
            Instantiate(GameObject.Find("Wand(Clone)").GetComponent<WandCharger>().gemPrefab,
                GameObject.Find("GemSpawnPoint").transform);
        });
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Reacts only while the indicator is moving; after a hit the tween is cancelled, so clicks
        // during the fade-out cannot score twice.
        if (LeanTween.isTweening(indicator))
        {
            if (indicator.GetComponent<CrystalChargingIndicator>().isInTargetZone)
            {
                GameAudioManager.instance.Play(wandUISounds[UnityEngine.Random.Range(0, wandUISounds.Count)]);
                LeanTween.cancel(indicator);
                GameObject newStarParticle = Instantiate(starParticle, indicator.transform);
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("MagicSparkleAlt").GetComponent<AudioSource>());
                // Reparented to the minigame panel so the particle outlives this bar when it is
                // destroyed.
                newStarParticle.transform.SetParent(GameObject.Find("MinigamePanel(Clone)").transform);
                
                LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
                {
                    // Destroy takes effect at the end of the frame, so the rest of this callback
                    // still runs.
                    Destroy(gameObject);
                    GameObject.Find("Wand(Clone)").GetComponent<WandCharger>().numOfSuccessfulHits += 1;
                    GameObject.Find("Wand(Clone)").GetComponent<WandCharger>().UpdateWandImage();
                    // If more hits are needed, the WandCharger creates the next bar, whose Start
                    // shrinks its zone from the updated count.
                    if (GameObject.Find("Wand(Clone)").GetComponent<WandCharger>().numOfSuccessfulHits <
                        GameObject.Find("Wand(Clone)").GetComponent<WandCharger>().numOfSuccessfulHitsNeeded)
                    {
                        GameObject.Find("Wand(Clone)").GetComponent<WandCharger>().InstantiateCrystalChargingBar();
                    }
                    else
                    {
                        if (GameObject.Find("Wand(Clone)").GetComponent<WandCharger>().isNewMinigame == false)
                        {
                            GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().HalfRoundRating();
                            GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().UpdateStarRating(0);
                            // Picks the first active order whose unique id matches the selection
                            // and that is not yet ready.
                            GameObject recipe = GameManager.Instance.activeOrders.Where(order =>
                                order.GetComponent<RecipeInfo>().uniqueOrderId ==
                                GameManager.Instance.selectedRecipeUniqueOrderId &&
                                !order.GetComponent<RecipeInfo>().isReady).FirstOrDefault();
                            recipe.GetComponent<RecipeInfo>().isReady = true;
                            recipe.GetComponent<RecipeInfo>().starRating = GameObject.Find("StarRating(Clone)")
                                .GetComponent<StarRating>().rating;
                            // Rebuilds the tooltip with the final rating; in the description, "/z"
                            // becomes a comma and full-width punctuation is swapped for ASCII
                            // equivalents.
                            recipe.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = "<color=white>" +
                                recipe.GetComponent<RecipeInfo>().localizedRecipeName + "</color>" + " " +
                                "<sprite name=" + recipe.GetComponent<RecipeInfo>().recipe.Type + ">" + "<br>" +
                                recipe.GetComponent<RecipeInfo>().localizedRecipeDescription
                                    .Replace("/z", ",")
                                    .Replace("：", ":")
                                    .Replace("！", "!")
                                    .Replace("？", "?")
                                    .Replace("（", "(")
                                    .Replace("）", ")")
                                    .Replace("；", ";") + "<br>" +
                                "<sprite name=days_left>" + recipe.GetComponent<RecipeInfo>().daysLeft + " " +
                                "<sprite name=gold_offered>" + recipe.GetComponent<RecipeInfo>().goldOffered + 
                                "<br>" + recipe.GetComponent<RecipeInfo>().GetStarRatingText(recipe.GetComponent<RecipeInfo>().starRating);
                            // Closes the panel after 1 s if the minigame panel still exists.
                            LeanTween.delayedCall(1f, () =>
                            {
                                if (GameObject.Find("MinigamePanel(Clone)") != null)
                                {
                                    GameObject.Find("MinigamePanel").GetComponent<CloseButton>().ClosePanel();
                                }
                            });
                            
                            // Removes one unit from inventory for each non-empty ingredient name
                            // on the order, matching inventory items by ingredient name.
                            foreach (string ingredientName in recipe.GetComponent<RecipeInfo>().ingredientsInfo
                                         .Where(name => name != string.Empty))
                            {
                                GameObject ingredient = GameManager.Instance.ingredientsInInventory.Where(ingredient =>
                                    ingredient.GetComponent<IngredientInfo>().ingredient.Name ==
                                    ingredientName).FirstOrDefault();
                                ingredient.GetComponent<IngredientInfo>().ingredientAmount -= 1;
                                ingredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
                            }
                            
                            if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                            {
                                TutorialManager.Instance.ShowTutorial(9030);
                            }
                        }
                        else
                        {
                            // New minigame mode skips order completion: after 0.4 s it shows
                            // tutorial 9033 if tutorials are on and spawns the wand's gem at
                            // GemSpawnPoint.
                            LeanTween.delayedCall(0.4f, () =>
                            {
                                if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                                {
                                    TutorialManager.Instance.ShowTutorial(9033);
                                }
                                
                                Instantiate(GameObject.Find("Wand(Clone)").GetComponent<WandCharger>().gemPrefab,
                                    GameObject.Find("GemSpawnPoint").transform);
                            });
                        }
                    }
                });
            }
            else
            {
                // On a miss, shakes the bar 0.15 units sideways once and subtracts 0.3 from the
                // star rating; the indicator keeps moving.
                LeanTween.moveX(gameObject, transform.position.x + 0.15f, 0.25f).setEase(LeanTweenType.easeShake)
                    .setLoopClamp().setRepeat(1);
                GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().UpdateStarRating(-0.3f);
            }
        }
    }
}
