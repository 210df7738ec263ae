/*
 * Builds the end-of-day summary: the gold and reputation change since the day began, a tile for
 * each order taken today and, when the check in Start passes, a strip of potions discovered today.
 * Start fills the texts, then calls DisplayOrdersTaken and sometimes DisplayDiscoveredPotions.
 * Both clone GameManager's recipe prefab into a horizontal scroll view and scroll it back to the
 * left edge. Closing fades out and destroys the panel's parent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using NaughtyAttributes;
using TMPro;
using UnityEngine.EventSystems;
using Spine.Unity;
using Spine;
using CustomUtility;

public class EndDayPanel : MonoBehaviour
{
    public TMP_Text goldAmountChangeText;
    public TMP_Text reputationAmountChangeText;
    public GameObject discoveredPotionsText;
    public GameObject discoveredPotionsScrollView;

    public Transform ordersTakenContent;
    public GameObject ordersTakenScrollView;  
    public Transform discoveredPotionsContent;

    private void Start()
    {
        // Both deltas compare GameManager totals against the amounts recorded at the start of the
        // day, so they cover only today.
        int goldChange = GameManager.Instance.goldAmount - GameManager.Instance.goldAmountAtTheStartOfTheDay;
        int reputationChange = GameManager.Instance.reputationAmount - GameManager.Instance.reputationAmountAtTheStartOfTheDay;

        // Only positive values get a '+', since negatives already carry '-' from ToString and zero
        // shows as '0'. Gold 120 against 100 at the start of the day shows '+20', and 90 shows
        // '-10'.
        goldAmountChangeText.text = goldChange > 0 ? "+" + goldChange.ToString() : goldChange.ToString();
        reputationAmountChangeText.text = reputationChange > 0 ? "+" + reputationChange.ToString() : reputationChange.ToString();
        
        // Orders are listed on every run; the discovered-potions objects are only activated when
        // the check below passes.
        DisplayOrdersTaken();

        // Show discovered potions section if:
        // 1. Player discovered new potions today, OR
        // 2. Player hasn't discovered all potions yet and it's past day 4
        if ((GameManager.Instance.recipesDiscoveredToday.Count == 0 && GameManager.Instance.day >= 5 && GameManager.Instance.unlockedPotions.Count != GameManager.Instance.recipes.GetRecipesByType("Potion").Count) || 
            GameManager.Instance.recipesDiscoveredToday.Count > 0)
        {
            DisplayDiscoveredPotions();
        }

    }

    void DisplayDiscoveredPotions()
    {
        discoveredPotionsText.gameObject.SetActive(true);
        discoveredPotionsScrollView.gameObject.SetActive(true);

        // This repeats the first half of Start's test. The reminder tile goes in first only on a
        // day with no discoveries, on day 5 or later, while the unlocked potion count still
        // differs from the number of potion recipes.
        if (GameManager.Instance.recipesDiscoveredToday.Count == 0 && GameManager.Instance.day >= 5 && GameManager.Instance.unlockedPotions.Count != GameManager.Instance.recipes.GetRecipesByType("Potion").Count)
        {
            Instantiate(GameManager.Instance.potionJunkieReminderPrefab, discoveredPotionsContent);
        }

        foreach (int recipeBeingInstantiatedId in GameManager.Instance.recipesDiscoveredToday)
        {
            GameObject instantiatedRecipe = Instantiate(GameManager.Instance.recipePrefab, discoveredPotionsContent);
            // Each tile is set to 100 by 100 so that its size in the strip does not depend on the
            // prefab.
            instantiatedRecipe.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            instantiatedRecipe.GetComponent<RecipeInfo>().recipe = GameManager.Instance.recipes.GetRecipeById(recipeBeingInstantiatedId);
            // The drag forwarder is switched on and handed this scroll view's ScrollRect.
            instantiatedRecipe.GetComponent<ScrollItemDragForwarder>().enabled = true;
            instantiatedRecipe.GetComponent<ScrollItemDragForwarder>().scrollRect = discoveredPotionsScrollView.GetComponent<ScrollRect>();
        }

        // A value of 0 puts the horizontal scroll at its left end, so the first tile is in view.
        discoveredPotionsScrollView.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0;
    }

    void DisplayOrdersTaken()
    {
        foreach (GameObject order in GameManager.Instance.ordersTakenToday)
        {
            // A new tile is built from the recipe prefab and the order's RecipeInfo fields are
            // copied into it; the objects in ordersTakenToday are neither moved nor changed.
            GameObject instantiatedRecipe = Instantiate(GameManager.Instance.recipePrefab, ordersTakenContent);
            instantiatedRecipe.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            instantiatedRecipe.GetComponent<RecipeInfo>().recipe = order.GetComponent<RecipeInfo>().recipe;
            instantiatedRecipe.GetComponent<RecipeInfo>().orderedBy = order.GetComponent<RecipeInfo>().orderedBy;
            instantiatedRecipe.GetComponent<RecipeInfo>().daysLeft = order.GetComponent<RecipeInfo>().daysLeft;
            instantiatedRecipe.GetComponent<RecipeInfo>().goldOffered = order.GetComponent<RecipeInfo>().goldOffered;
            instantiatedRecipe.GetComponent<RecipeInfo>().customerItemId = order.GetComponent<RecipeInfo>().customerItemId;
            instantiatedRecipe.GetComponent<ScrollItemDragForwarder>().enabled = true;
            instantiatedRecipe.GetComponent<ScrollItemDragForwarder>().scrollRect = ordersTakenScrollView.GetComponent<ScrollRect>();
        }

        ordersTakenScrollView.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0;
    }


    public void CloseEndDayPanel()
    {
        // The fade targets the parent's CanvasGroup, so the parent must have one; destroying the
        // parent removes this panel with it.
        LeanTween.alphaCanvas(transform.parent.gameObject.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
        {
            Destroy(transform.parent.gameObject);
        });
    }
}
