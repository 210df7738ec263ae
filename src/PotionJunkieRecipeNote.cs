/*
 * Makes a clickable recipe note that unlocks its recipe when picked up. Start builds the hover
 * tooltip from a localized template and the recipe's localized name, both read by reflection. The
 * first click removes the matching "?????" orders from GameManager.activeOrders and records the
 * recipe as unlocked and discovered today. It may grant an achievement, then flies the note to a
 * target and destroys it.
 */
using System.Collections.Generic;
using System.Linq;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PotionJunkieRecipeNote : MonoBehaviour, IPointerClickHandler
{
    public int recipeId;
    bool isCollected;
    Transform recipeNoteTarget;

    UITextWithVariable uiTextXRecipe;
    [HideInInspector]
    public string localizedTextXRecipe;

    private void Start()
    {
        // Throws if no active object named "OrderNoteTarget" exists when Start runs.
        recipeNoteTarget = GameObject.Find("OrderNoteTarget").transform;

        uiTextXRecipe = GameManager.Instance.uiTexts.GetUITextWithVariableByText("$ Recipe");
        // Reflection reads a field named "Text" plus the current language suffix; if no such field
        // exists, GetField returns null and GetValue throws.
        localizedTextXRecipe = (string)uiTextXRecipe.GetType().GetField("Text" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(uiTextXRecipe);

        Recipe recipeNoteData = GameManager.Instance.recipes.GetRecipeById(recipeId);
        string localizedRecipeName = (string)recipeNoteData.GetType().GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(recipeNoteData);

        // Every "$" in the template becomes the recipe name; for example, a template "$ Recipe"
        // with the name "Sleep" yields "Sleep Recipe".
        GetComponent<ReactToPointer>().TooltipMessage = localizedTextXRecipe.Replace("$", localizedRecipeName);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Guards against clicks during the half-second flight, which would unlock and record the
        // recipe again.
        if (!isCollected)
        {
            isCollected = true;
            GameAudioManager.instance.Play("PickPaper");

            // Matches are gathered first and removed in a second loop, so activeOrders is not
            // changed while the Where query is still walking it.
            List<GameObject> ordersToRemove = new List<GameObject>();

            foreach (var potion in GameManager.Instance.activeOrders.Where(potion => potion.GetComponent<RecipeInfo>().recipeName == "?????" && potion.GetComponent<RecipeInfo>().id == recipeId))
            {
                ordersToRemove.Add(potion);
            }

            foreach (GameObject order in ordersToRemove)
            {
                GameManager.Instance.activeOrders.Remove(order);
                Destroy(order);
            }

            GameManager.Instance.unlockedPotions.Add(GameManager.Instance.recipes.GetRecipeById(recipeId).Name);
            // The count checked here already includes the name just added, so the unlock that
            // reaches the number of "Potion" recipes grants the achievement.
            if (GameManager.Instance.unlockedPotions.Count >= GameManager.Instance.recipes.GetRecipesByType("Potion").Count())
            {
                SteamAchievementManager.Instance.Achieve("Achievement23");
            }
            GameManager.Instance.recipesDiscoveredToday.Add(recipeId);

            // Moving to Shop as its last sibling draws the note above the shop's other UI during
            // the tween.
            transform.SetParent(GameObject.Find("Shop").transform);
            transform.SetAsLastSibling();
            LeanTween.move(gameObject, recipeNoteTarget, 0.5f).setEaseInBack().setOnComplete(() =>
            {
                Destroy(gameObject);
            });
        }
    }
}
