using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using NaughtyAttributes;
using TMPro;
using UnityEngine.EventSystems;
using Spine.Unity;
using Spine;
using CustomUtility;

/// <summary>
/// Scores how well the ingredients placed at the crafting station match the selected enchantment
/// recipe, and sets the rune glyph shown for that recipe.
/// </summary>
public class EnchantmentMinigameManager : MonoBehaviour
{
    public int customerItemId;
    public List<Sprite> runeSprites = new List<Sprite>();
    public List<string> ingredientsInfo = new List<string>();
    public List<GameObject> runeShapePrefabs = new List<GameObject>();
    public Transform ingredientSpawnPoint;
    public Transform customerItemSpawnPoint;
    public int numOfIngredientsPlaced = 0;
    public GameObject orderNote;
    public string currentIdol;
    public List<GameObject> idols = new List<GameObject>();
    public GameObject automationButtonCharm;
    public GameObject automationButtonCurse;
    public GameObject odditiesBox;
    public GameObject mineralsBox;
    public GameObject plantsBox;
    public GameObject curseIdol;
    public GameObject charmIdol;

    private void Start()
    {
        // Recipe ids 4011 to 4022 cycle through the three rune sprites in order, so runeSprites
        // needs at least three entries. Any other id leaves the glyph sprite unchanged.
        if (GameManager.Instance.selectedRecipeId == 4011)
        {
            GameObject.Find("RuneGlyph").GetComponent<Image>().sprite = runeSprites[0];
        }
        else if (GameManager.Instance.selectedRecipeId == 4012)
        {
            GameObject.Find("RuneGlyph").GetComponent<Image>().sprite = runeSprites[1];
        }
        else if (GameManager.Instance.selectedRecipeId == 4013)
        {
            GameObject.Find("RuneGlyph").GetComponent<Image>().sprite = runeSprites[2];
        }
        else if (GameManager.Instance.selectedRecipeId == 4014)
        {
            GameObject.Find("RuneGlyph").GetComponent<Image>().sprite = runeSprites[0];
        }
        else if (GameManager.Instance.selectedRecipeId == 4015)
        {
            GameObject.Find("RuneGlyph").GetComponent<Image>().sprite = runeSprites[1];
        }
        else if (GameManager.Instance.selectedRecipeId == 4016)
        {
            GameObject.Find("RuneGlyph").GetComponent<Image>().sprite = runeSprites[2];
        }
        else if (GameManager.Instance.selectedRecipeId == 4017)
        {
            GameObject.Find("RuneGlyph").GetComponent<Image>().sprite = runeSprites[0];
        }
        else if (GameManager.Instance.selectedRecipeId == 4018)
        {
            GameObject.Find("RuneGlyph").GetComponent<Image>().sprite = runeSprites[1];
        }
        else if (GameManager.Instance.selectedRecipeId == 4019)
        {
            GameObject.Find("RuneGlyph").GetComponent<Image>().sprite = runeSprites[2];
        }
        else if (GameManager.Instance.selectedRecipeId == 4020)
        {
            GameObject.Find("RuneGlyph").GetComponent<Image>().sprite = runeSprites[0];
        }
        else if (GameManager.Instance.selectedRecipeId == 4021)
        {
            GameObject.Find("RuneGlyph").GetComponent<Image>().sprite = runeSprites[1];
        }
        else if (GameManager.Instance.selectedRecipeId == 4022)
        {
            GameObject.Find("RuneGlyph").GetComponent<Image>().sprite = runeSprites[2];
        }

        // Show enchantment message only once
        if (GameManager.Instance.didStartWithTutorial && !GameManager.Instance.didShowEnchantmentMessage)
        {
            // The flag is set before instantiating, so the message is shown at most once per run
            // of the tutorial.
            GameManager.Instance.didShowEnchantmentMessage = true;
            Instantiate(GameManager.Instance.enchantmentMessagePrefab, GameObject.Find("CraftingStation").transform);
        }

    }

    /// <summary>
    /// Compares the names in ingredientsInfo with the ids in GameManager's ingredientsBuffer. Any
    /// mismatch costs one star per error on the StarRating clone in the scene.
    /// </summary>
    public void CheckRecipeAccuracy()
    {
        // First, collect all ingredient IDs from the ingredientsInfo list
        List<int> allIngredientsBuffer = new List<int>();
        // Empty entries are skipped, and names with no matching ingredient are dropped silently,
        // so neither one adds to the required set.
        foreach (string ingredient in ingredientsInfo.Where(ingredient => ingredient != string.Empty))
        {
            Ingredient foundIngredient = GameManager.Instance.ingredients.GetIngredientByName(ingredient);
            if (foundIngredient != null)
            {
                allIngredientsBuffer.Add(foundIngredient.Id);
            }
        }

        // Count ingredients in both collections
        var requiredCounts = allIngredientsBuffer.GroupBy(id => id)
                                                .ToDictionary(group => group.Key, group => group.Count());

        var bufferCounts = GameManager.Instance.ingredientsBuffer.GroupBy(id => id)
                                                               .ToDictionary(group => group.Key, group => group.Count());

        // Calculate the minimal number of errors using a more flexible matching approach
        int errorCount = CalculateOptimalIngredientErrors(requiredCounts, bufferCounts);

        // The penalty is passed as a negative value, so UpdateStarRating lowers the rating rather
        // than raising it.
        if (errorCount > 0)
        {
            // Apply -1 star per error
            float starPenalty = errorCount * 1f;
            
            GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().UpdateStarRating(-starPenalty);
            Debug.Log($"Recipe accuracy check: Applied star rating penalty of -{starPenalty} for {errorCount} ingredient errors.");
        }
        else
        {
            Debug.Log("Recipe is accurate! All ingredients match perfectly.");
        }
    }

    /// <summary>
    /// Expands the two count maps back into flat lists, one entry per unit. For example, {5:2}
    /// becomes [5, 5].
    /// </summary>
    private int CalculateOptimalIngredientErrors(Dictionary<int, int> requiredCounts, Dictionary<int, int> bufferCounts)
    {
        // Create a list of required ingredients for easier manipulation
        List<int> requiredIngredients = new List<int>();
        foreach (var kvp in requiredCounts)
        {
            for (int i = 0; i < kvp.Value; i++)
            {
                requiredIngredients.Add(kvp.Key);
            }
        }

        // Create a list of placed ingredients
        List<int> placedIngredients = new List<int>();
        foreach (var kvp in bufferCounts)
        {
            for (int i = 0; i < kvp.Value; i++)
            {
                placedIngredients.Add(kvp.Key);
            }
        }

        // Find the optimal matching that minimizes total errors
        return CalculateMinimalErrors(requiredIngredients, placedIngredients);
    }

    /// <summary>
    /// If one side is empty, every item on the other side counts as an error. For example, an empty
    /// recipe with 3 placed items gives 3 errors.
    /// </summary>
    private int CalculateMinimalErrors(List<int> required, List<int> placed)
    {
        if (required.Count == 0) return placed.Count;
        if (placed.Count == 0) return required.Count;
        
        List<int> remainingRequired = new List<int>(required);
        List<int> remainingPlaced = new List<int>(placed);
        
        int correctMatches = 0;
        
        // First, count perfect matches
        for (int i = remainingRequired.Count - 1; i >= 0; i--)
        {
            for (int j = remainingPlaced.Count - 1; j >= 0; j--)
            {
                if (remainingRequired[i] == remainingPlaced[j])
                {
                    remainingRequired.RemoveAt(i);
                    remainingPlaced.RemoveAt(j);
                    correctMatches++;
                    break;
                }
            }
        }
        
        // The remaining items are counted as substitutions
        int substitutions = CalculateSubstitutionCount(remainingRequired, remainingPlaced);
        
        // Only the leftover, unmatched items count toward the result.
        return substitutions;
    }

    /// <summary>
    /// Each ingredient type contributes the absolute difference between its required and placed
    /// counts, the difference in list sizes is added, and the total is halved. For example,
    /// required {B} and placed {C} give |1-0| + |0-1| + 0 = 2, so 1 error, meaning one swap.
    /// </summary>
    private int CalculateSubstitutionCount(List<int> required, List<int> placed)
    {
        if (required.Count == 0) return placed.Count;
        if (placed.Count == 0) return required.Count;
        
        // Create a count dictionary for remaining items
        Dictionary<int, int> reqCounts = new Dictionary<int, int>();
        Dictionary<int, int> placedCounts = new Dictionary<int, int>();
        
        foreach (int ing in required)
        {
            reqCounts[ing] = reqCounts.ContainsKey(ing) ? reqCounts[ing] + 1 : 1;
        }
        
        foreach (int ing in placed)
        {
            placedCounts[ing] = placedCounts.ContainsKey(ing) ? placedCounts[ing] + 1 : 1;
        }
        
        // Count how many ingredients we need to "move" to make them match
        int substitutionCost = 0;
        
        // For each ingredient type, calculate the difference
        HashSet<int> allTypes = new HashSet<int>();
        allTypes.UnionWith(reqCounts.Keys);
        allTypes.UnionWith(placedCounts.Keys);
        
        foreach (int ingredientType in allTypes)
        {
            int reqCount = reqCounts.ContainsKey(ingredientType) ? reqCounts[ingredientType] : 0;
            int placedCount = placedCounts.ContainsKey(ingredientType) ? placedCounts[ingredientType] : 0;
            
            // The difference tells us how many ingredients need to be added or removed
            substitutionCost += Math.Abs(reqCount - placedCount);
        }
        
        // Each substitution operation (adding one ingredient and removing another) is counted as 1 error
        // We divide by 2 since each substitution affects two ingredients; unpaired missing or extra
        // ingredients are added once more so that each of them counts as a full error
        return (substitutionCost + Math.Abs(required.Count - placed.Count)) / 2;
    }
}
