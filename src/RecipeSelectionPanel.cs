/*
 * Fills a scrollable list with the player's pending orders of one recipe type and allows vertical
 * scrolling only when the list is taller than its viewport. Each entry is a fresh recipe prefab
 * that copies the order's recipe, days left, gold offered and unique order id. Entries whose
 * ingredients aren't all in the inventory are dimmed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RecipeSelectionPanel : MonoBehaviour
{
    /// <summary>
    /// Curse and Charm are listed together, and so are Cleanse and Apply. Any other value must
    /// equal an order's type exactly.
    /// </summary>
    public string recipeType;
    public Transform content;
    [SerializeField] private ScrollRect scrollRect;

    private void Start()
    {
        ListRecipes();
    }

    /// <summary>
    /// This is checked every frame, so scrolling turns on or off as entries are added or removed.
    /// </summary>
    private void Update()
    {
        if (scrollRect.content.GetComponent<RectTransform>().rect.height > scrollRect.viewport.GetComponent<RectTransform>().rect.height)
        {
            scrollRect.vertical = true;
        }
        else
        {
            scrollRect.vertical = false;
        }   
    }

    /// <summary>
    /// Keeps only orders that aren't ready and have days left other than zero, sorted so the fewest
    /// days left come first.
    /// </summary>
    public void ListRecipes()
    {
        List<GameObject> recipes = new List<GameObject>();
        if (recipeType == "Curse" || recipeType == "Charm")
        {
            recipes = GameManager.Instance.activeOrders.
                Where(recipe => recipe.GetComponent<RecipeInfo>().isReady == false && 
                ((recipe.GetComponent<RecipeInfo>().type == "Curse" || recipe.GetComponent<RecipeInfo>().type == "Charm") 
                && recipe.GetComponent<RecipeInfo>().daysLeft != 0)).OrderBy(recipe => recipe.GetComponent<RecipeInfo>().daysLeft).ToList();
        }
        else if (recipeType == "Cleanse" || recipeType == "Apply")
        {
            recipes = GameManager.Instance.activeOrders.
                Where(recipe => recipe.GetComponent<RecipeInfo>().isReady == false && 
                ((recipe.GetComponent<RecipeInfo>().type == "Cleanse" || recipe.GetComponent<RecipeInfo>().type == "Apply") 
                && recipe.GetComponent<RecipeInfo>().daysLeft != 0)).OrderBy(recipe => recipe.GetComponent<RecipeInfo>().daysLeft).ToList();
        }
        else
        {
            recipes = GameManager.Instance.activeOrders.
            Where(recipe => recipe.GetComponent<RecipeInfo>().isReady == false && recipe.GetComponent<RecipeInfo>().type == recipeType && recipe.GetComponent<RecipeInfo>().daysLeft != 0).OrderBy(recipe => recipe.GetComponent<RecipeInfo>().daysLeft).ToList();
        }

        foreach (GameObject order in recipes)
        {
            GameObject activeRecipe = Instantiate(GameManager.Instance.recipePrefab, content);
            activeRecipe.GetComponent<RecipeInfo>().recipe = order.GetComponent<RecipeInfo>().recipe;
            activeRecipe.GetComponent<RecipeInfo>().daysLeft = order.GetComponent<RecipeInfo>().daysLeft;
            activeRecipe.GetComponent<RecipeInfo>().goldOffered = order.GetComponent<RecipeInfo>().goldOffered;
            activeRecipe.GetComponent<RecipeInfo>().uniqueOrderId = order.GetComponent<RecipeInfo>().uniqueOrderId;
            // The forwarder gets the scroll rect so that drags starting on an entry can still
            // scroll the list.
            activeRecipe.GetComponent<ScrollItemDragForwarder>().enabled = true;
            activeRecipe.GetComponent<ScrollItemDragForwarder>().scrollRect = scrollRect;

            List<string> recipeIngredientInfo = new List<string>();
            recipeIngredientInfo.Add(activeRecipe.GetComponent<RecipeInfo>().recipe.Ingredient1);
            recipeIngredientInfo.Add(activeRecipe.GetComponent<RecipeInfo>().recipe.Ingredient2);
            recipeIngredientInfo.Add(activeRecipe.GetComponent<RecipeInfo>().recipe.Ingredient3);

            // Only the four customer-item types copy customerItemId across.
            if (recipeType == "Curse" || recipeType == "Charm" || recipeType == "Cleanse" || recipeType == "Apply")
            {
                activeRecipe.GetComponent<RecipeInfo>().customerItemId = order.GetComponent<RecipeInfo>().customerItemId;
            }

            if (activeRecipe.GetComponent<RecipeInfo>().daysLeft == 0)
            {
                activeRecipe.transform.Find("ExpiredIndicator").gameObject.SetActive(true);
                    
                Color imageColor = activeRecipe.GetComponent<Image>().color;
                imageColor.a = 0.5f;
                activeRecipe.GetComponent<Image>().color = imageColor;
            }

            // Any listed ingredient with no matching inventory item dims the entry to half alpha;
            // several missing ingredients still give the same 0.5.
            foreach (string ingredientName in recipeIngredientInfo.Where(name => name != string.Empty))
            {
                if (!(GameManager.Instance.ingredientsInInventory
                .Any(ingredient => ingredient.GetComponent<IngredientInfo>().ingredient.Name == ingredientName)))
                {
                    Color imageColor = activeRecipe.GetComponent<Image>().color;
                    imageColor.a = 0.5f;
                    activeRecipe.GetComponent<Image>().color = imageColor;
                }
            }
        }

        // The custom potion entry goes last in the list and is left out while the tutorial runs.
        if (recipeType == "Potion" && !GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            GameObject customPotionRecipeInstance = Instantiate(GameManager.Instance.customPotionPrefab, content);
            customPotionRecipeInstance.GetComponent<ScrollItemDragForwarder>().enabled = true;
            customPotionRecipeInstance.GetComponent<ScrollItemDragForwarder>().scrollRect = scrollRect;
        }
    }

    /// <summary>
    /// Fades the parent canvas over a quarter second, then destroys it.
    /// </summary>
    public void CloseRecipeSelectionPanel()
    {
        LeanTween.alphaCanvas(transform.parent.gameObject.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
        {
            Destroy(transform.parent.gameObject); // destroy parent canvas
        });
    }
}
