/*
 * Grants free ingredients when the altar is clicked, at most once per in-game day. OnEnable clears
 * the daily flag when GameManager's recorded altar day differs from the current day. A click
 * grants one, two or three ingredients according to total familiarity, spaced 0.35 s apart, and
 * records the day. GrantNeededIngredient prefers an ingredient missing from an unready active
 * order. When no order is missing one, it falls back to any ingredient of a random unready order.
 * With no unready orders, it picks a random ingredient from the whole catalog, filtered to demo
 * ingredients in the demo. Each granted ingredient fades in above the altar and floats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

public class AltarOfWishes : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// GrantNeededIngredient sets this to true, and only OnEnable clears it, when the day has
    /// changed.
    /// </summary>
    public bool didCollectIngredientToday = false;
    
    void OnEnable()
    {
        if (GameManager.Instance.altarOfWishesLastInteractedDay != GameManager.Instance.day)
        {
            didCollectIngredientToday = false;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        //Hide altar alert if clicked
        GameObject alertAltar = GameObject.Find("AlertAltar");
        if (alertAltar != null)
        {
            // The alert fades and hides on every click, even when no ingredient is granted.
            LeanTween.alphaCanvas(alertAltar.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(()=>
            {
                alertAltar.SetActive(false);
            });
        }
        
        // Nothing is granted once today's grant is done or while build mode is on.
        if (!didCollectIngredientToday && !GameManager.Instance.isBuildModeOn)
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Planetary Mechanism Gift").GetComponent<AudioSource>());
            //Number of ingredients depends on familiarity level
            if (GameManager.Instance.totalFamiliarityLevel < 50)
            {
                // Familiarity below 50 grants one ingredient, 50 to 99 grants two (at 0 s and 0.35
                // s), and 100 or more grants three (at 0, 0.35 and 0.7 s).
                GrantNeededIngredient();
            }
            else if (GameManager.Instance.totalFamiliarityLevel >= 50 && GameManager.Instance.totalFamiliarityLevel < 100)
            {
                GrantNeededIngredient();
                // A delayed call bypasses the daily check because the flag is read only on the
                // click, and each call repeats the full selection independently.
                LeanTween.delayedCall(0.35f,()=>
                {
                    GrantNeededIngredient();
                });
            }
            else if (GameManager.Instance.totalFamiliarityLevel >= 100)
            {
                GrantNeededIngredient();
                LeanTween.delayedCall(0.35f,()=>
                {
                    GrantNeededIngredient();
                });
                LeanTween.delayedCall(0.7f,()=>
                {
                    GrantNeededIngredient();
                });
            }
            // The recorded day is what OnEnable compares against to reopen the altar on a later
            // day.
            GameManager.Instance.altarOfWishesLastInteractedDay = GameManager.Instance.day;
        }
    }

    private void GrantNeededIngredient()
    {
        // Only orders not yet marked ready count when choosing a needed ingredient.
        var validOrders = GameManager.Instance.activeOrders.Where(order => !order.GetComponent<RecipeInfo>().isReady).ToList();
        
        if (validOrders.Count == 0)
        {
            // Random.Range with integers excludes its upper bound, so with 12 ingredients the
            // index falls in 0 to 11.
            var ingredients = DemoManager.instance.IsDemo() ? GameManager.Instance.ingredients.ingredients.Where((Ingredient ingredient) => ingredient.IncludedInDemo).ToList() : GameManager.Instance.ingredients.ingredients;
            var randomIngredient = ingredients[Random.Range(0, ingredients.Count)];
            // The item is created under the altar so it starts at the altar's position. It is then
            // reparented to "Coven" and made the last sibling so it draws on top, and it fades in
            // over 0.5 s while rising 2 units before the floating animation starts.
            var instantiatedRandomIngredient = Instantiate(GameManager.Instance.ingredientPrefab, transform);
            instantiatedRandomIngredient.GetComponent<CanvasGroup>().alpha = 0;
            instantiatedRandomIngredient.GetComponent<IngredientInfo>().ingredient = randomIngredient;
            instantiatedRandomIngredient.transform.SetParent(GameObject.Find("Coven").transform);
            instantiatedRandomIngredient.transform.SetAsLastSibling();
            LeanTween.alphaCanvas(instantiatedRandomIngredient.GetComponent<CanvasGroup>(), 1, 0.5f);
            LeanTween.moveY(instantiatedRandomIngredient, transform.position.y + 2,0.5f).setOnComplete(
                () =>
                {
                    instantiatedRandomIngredient.GetComponent<IngredientInfo>().PlayFloatingAnimation();
                });
        }
        else
        {
            // These names are compared with recipe ingredient names, so a match depends on name
            // equality.
            var playerIngredients = GameManager.Instance.ingredientsInInventory.Select(ingredient => ingredient.GetComponent<IngredientInfo>().ingredient.Name).ToList();
            var ordersWithMissingIngredients = new List<GameObject>();
            
            //First look for an ingredient from a recipe the player doesn't already have ingredients of
            foreach (var validOrder in validOrders)
            {
                var recipe = validOrder.GetComponent<RecipeInfo>().recipe;
                var ingredientNames = new List<string>();
                // Empty ingredient fields are skipped, so a recipe yields from zero to three
                // names.
                if (!string.IsNullOrEmpty(recipe.Ingredient1))
                {
                    ingredientNames.Add(recipe.Ingredient1);
                }
                if (!string.IsNullOrEmpty(recipe.Ingredient2))
                {
                    ingredientNames.Add(recipe.Ingredient2);
                }
                if (!string.IsNullOrEmpty(recipe.Ingredient3))
                {
                    ingredientNames.Add(recipe.Ingredient3);
                }
                // An order qualifies if any of its names is absent from the inventory. For
                // example, a recipe with A and B, with only A held, qualifies because of B.
                bool hasMissingIngredient = ingredientNames
                    .Where(ingredientName =>
                        !playerIngredients.Contains(ingredientName)).ToList().Count > 0;
                if (hasMissingIngredient)
                {
                    ordersWithMissingIngredients.Add(validOrder);
                }
            }
        
            if (ordersWithMissingIngredients.Count > 0)
            {
                // The order is picked at random. Because it qualified, its missing list below
                // holds at least one name.
                var recipeOfAMissingIngredient = ordersWithMissingIngredients[Random.Range(0,ordersWithMissingIngredients.Count)].GetComponent<RecipeInfo>().recipe;
                var ingredientNames = new List<string>();
                if (!string.IsNullOrEmpty(recipeOfAMissingIngredient.Ingredient1))
                {
                    ingredientNames.Add(recipeOfAMissingIngredient.Ingredient1);
                }
                if (!string.IsNullOrEmpty(recipeOfAMissingIngredient.Ingredient2))
                {
                    ingredientNames.Add(recipeOfAMissingIngredient.Ingredient2);
                }
                if (!string.IsNullOrEmpty(recipeOfAMissingIngredient.Ingredient3))
                {
                    ingredientNames.Add(recipeOfAMissingIngredient.Ingredient3);
                }
                var missingIngredients = ingredientNames
                    .Where(ingredientName =>
                        !playerIngredients.Contains(ingredientName)).ToList();

                var missingIngredientName = missingIngredients[Random.Range(0, missingIngredients.Count)];
                var ingredient = GameManager.Instance.ingredients.GetIngredientByName(missingIngredientName);

                // If the name is not found in the catalog, nothing appears, but the day's grant
                // still counts as used.
                if (ingredient != null)
                {
                    var instantiatedRandomIngredient = Instantiate(GameManager.Instance.ingredientPrefab, transform);
                    instantiatedRandomIngredient.GetComponent<CanvasGroup>().alpha = 0;
                    instantiatedRandomIngredient.GetComponent<IngredientInfo>().ingredient = ingredient;
                    instantiatedRandomIngredient.transform.SetParent(GameObject.Find("Coven").transform);
                    instantiatedRandomIngredient.transform.SetAsLastSibling();
                    LeanTween.alphaCanvas(instantiatedRandomIngredient.GetComponent<CanvasGroup>(), 1, 0.5f);
                    LeanTween.moveY(instantiatedRandomIngredient, transform.position.y + 2,0.5f).setOnComplete(
                        () =>
                        {
                            instantiatedRandomIngredient.GetComponent<IngredientInfo>().PlayFloatingAnimation();
                        });
                }
            }
            //If the player already has all the ingredients, select one at random 
            else
            {
                // In this branch every unready order's ingredients are already held, so any
                // ingredient of a random unready order is granted.
                var recipe = validOrders[Random.Range(0,validOrders.Count)].GetComponent<RecipeInfo>().recipe;
                var ingredientNames = new List<string>();
                if (!string.IsNullOrEmpty(recipe.Ingredient1))
                {
                    ingredientNames.Add(recipe.Ingredient1);
                }
                if (!string.IsNullOrEmpty(recipe.Ingredient2))
                {
                    ingredientNames.Add(recipe.Ingredient2);
                }
                if (!string.IsNullOrEmpty(recipe.Ingredient3))
                {
                    ingredientNames.Add(recipe.Ingredient3);
                }

                var selectedIngredientName = ingredientNames[Random.Range(0, ingredientNames.Count)];
                var ingredient = GameManager.Instance.ingredients.GetIngredientByName(selectedIngredientName);
                if (ingredient != null)
                {
                    var instantiatedRandomIngredient = Instantiate(GameManager.Instance.ingredientPrefab, transform);
                    instantiatedRandomIngredient.GetComponent<CanvasGroup>().alpha = 0;
                    instantiatedRandomIngredient.GetComponent<IngredientInfo>().ingredient = ingredient;
                    instantiatedRandomIngredient.transform.SetParent(GameObject.Find("Coven").transform);
                    instantiatedRandomIngredient.transform.SetAsLastSibling();
                    LeanTween.alphaCanvas(instantiatedRandomIngredient.GetComponent<CanvasGroup>(), 1, 0.5f);
                    LeanTween.moveY(instantiatedRandomIngredient, transform.position.y + 2,0.5f).setOnComplete(
                        () =>
                        {
                            instantiatedRandomIngredient.GetComponent<IngredientInfo>().PlayFloatingAnimation();
                        });
                }
                
                // The "Summon Item" sound plays only in this fallback branch.
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Summon Item").GetComponent<AudioSource>());
            }
        }
        
        // Set on every call, whichever branch ran and whether or not an item spawned.
        didCollectIngredientToday = true;
    }
}
