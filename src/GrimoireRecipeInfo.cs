/*
 * Fills one grimoire recipe card from its Recipe once, in Start. It copies the recipe fields,
 * shows the localized name, lays out ingredient icons separated by plus signs, and darkens potions
 * that are not yet unlocked. recipe and scrollView must already be assigned before Start runs, as
 * GrimoirePanel does right after Instantiate.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;

public class GrimoireRecipeInfo : MonoBehaviour
{
    public Recipe recipe;
    public List<string> ingredientsInfo = new List<string>();
    public int id;
    public string type;
    public int tier;
    public string recipeName;
    public TMP_Text recipeNameText;
    public Image recipeImage;
    public string description;
    public int totalIngredientTier;
    public GameObject plusPrefab;
    public string localizedRecipeName;
    public ScrollRect scrollView;

    private void Start()
    {
        FillGrimoireRecipeInfo();
    }

    public void FillGrimoireRecipeInfo()
    {
        id = recipe.Id;
        type = recipe.Type;
        tier = recipe.Tier;
        recipeName = recipe.Name;
        recipeImage.sprite = recipe.Image;
        description = recipe.Description;

        // All three slots are added; empty names are filtered out below when drawing.
        ingredientsInfo.Add(recipe.Ingredient1);
        ingredientsInfo.Add(recipe.Ingredient2);
        ingredientsInfo.Add(recipe.Ingredient3);

        // Reads the localized name by reflection from the Recipe field "Name" plus the language
        // suffix. If that field does not exist, GetField returns null and GetValue throws.
        localizedRecipeName = (string)recipe.GetType().GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(recipe);
        // Replaces "/z" with a comma and turns full-width punctuation into its ASCII form.
        recipeNameText.text = localizedRecipeName.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");

        // Requires a child path RecipeInfo/Ingredients on this card.
        Transform ingredientsTransform = transform.Find("RecipeInfo").Find("Ingredients");

        for (int i = 0; i < ingredientsInfo.Where(ingredient => ingredient != string.Empty).ToList().Count; i++)
        {
            var instantiatedIngredient = Instantiate(GameManager.Instance.ingredientPrefab, ingredientsTransform);
            // Matches the i-th non-empty name against ingredient Name exactly; when nothing
            // matches, FirstOrDefault assigns null.
            instantiatedIngredient.GetComponent<IngredientInfo>().ingredient = GameManager.Instance.ingredients.ingredients.Where(ingredient => ingredient.Name == ingredientsInfo.Where(a => a != string.Empty).ToList()[i]).FirstOrDefault();
            instantiatedIngredient.GetComponent<ScrollItemDragForwarder>().enabled = true;
            instantiatedIngredient.GetComponent<ScrollItemDragForwarder>().scrollRect = scrollView;

            // A locked potion's icons are 80% opaque black and ignore pointer reaction and drag
            // forwarding; wand recipes are never dimmed here.
            if (recipe.Type == "Potion" && !GameManager.Instance.unlockedPotions.Contains(recipe.Name))
            {
                instantiatedIngredient.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.8f);
                instantiatedIngredient.GetComponent<ReactToPointer>().enabled = false;
                instantiatedIngredient.GetComponent<ScrollItemDragForwarder>().enabled = false;
            }

            // Plus signs go only between icons. With three ingredients, i = 0 and 1 add one each,
            // giving icon, plus, icon, plus, icon.
            if (i < ingredientsInfo.Where(ingredient => ingredient != string.Empty).ToList().Count - 1)
            {
                var instantiatedPlus = Instantiate(plusPrefab, ingredientsTransform);
                instantiatedPlus.GetComponent<Image>().color = Color.white;
            }
        }

        // A locked potion also hides its name as question marks and darkens its image.
        if (recipe.Type == "Potion" && !GameManager.Instance.unlockedPotions.Contains(recipe.Name))
        {
            recipeNameText.text = "?????";
            recipeImage.color = new Color(0f, 0f, 0f, 0.8f);
        }
    }
}
