/*
 * Shows one recipe as an entry in the grimoire's recipe list and, when the entry is clicked, fills
 * the shared recipe-details panel. Start finds the panel's GrimoirePanelRecipeLister and copies
 * the assigned Recipe's data into this component, including names and descriptions in the current
 * language. Recipes not yet unlocked in GameManager are drawn as a darkened silhouette named
 * "?????". A click resets the panel, applies the locked styling when needed, and rebuilds the
 * ingredient row as ingredient icons separated by plus signs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using NaughtyAttributes;
using System.Linq;
using System.Reflection;

public class GrimoireRecipeListElementInfo : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Must be assigned before Start runs, because FillGrimoireRecipeInfo reads every field from
    /// it.
    /// </summary>
    public Recipe recipe;
    public int id;
    public string type;
    public int tier;
    public string recipeName;
    public Image recipeImage;
    public string description;
    public int totalIngredientTier;

    /// <summary>
    /// Holds the three ingredient slots in recipe order, empty slots included; the click handler
    /// skips empty strings when it builds the row.
    /// </summary>
    public List<string> ingredientsInfo = new List<string>();

    /// <summary>
    /// The click handler replaces these with "?????" for locked recipes, and the details panel
    /// shows them after punctuation cleanup.
    /// </summary>
    public string localizedRecipeName;
    public string localizedDescription;

    public GameObject plusPrefab;

    public ScrollRect scrollView;

    public GrimoirePanelRecipeLister grimoirePanelRecipeLister;


    void Start()
    {
        // Requires an active object named "GrimoirePanel" that carries the lister component;
        // OnPointerClick writes only to that lister's panel fields.
        grimoirePanelRecipeLister = GameObject.Find("GrimoirePanel").GetComponent<GrimoirePanelRecipeLister>();
        
        FillGrimoireRecipeInfo();
    }

    public void FillGrimoireRecipeInfo()
    {
        id = recipe.Id;

        type = recipe.Type;

        tier = recipe.Tier;

        recipeName = recipe.Name;

        recipeImage.sprite = recipe.GrimoireImage;

        description = recipe.Description;

        // Appends rather than replaces, so a second call would list each ingredient twice.
        ingredientsInfo.Add(recipe.Ingredient1);
        ingredientsInfo.Add(recipe.Ingredient2);
        ingredientsInfo.Add(recipe.Ingredient3);

        // Reads the field named "Name" plus the language suffix (likewise "Description" below) by
        // reflection, so Recipe needs such a string field for every language index.
        localizedRecipeName = (string)recipe.GetType().GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(recipe);
        localizedDescription = (string)recipe.GetType().GetField("Description" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(recipe);

        // A recipe is locked when its name is missing from the unlocked list that matches its
        // type; types other than "Potion" and "Wand" are never locked.
        if ((recipe.Type == "Potion" && !GameManager.Instance.unlockedPotions.Contains(recipe.Name)) || (recipe.Type == "Wand" && !GameManager.Instance.unlockedWands.Contains(recipe.Name)))
        {
            localizedRecipeName = "?????";
            recipeImage.color = new Color(0,0,0,.8f);
            // The first child is shown only for locked entries.
            transform.GetChild(0).gameObject.SetActive(true);
        }


        // tooltip
        gameObject.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = "<color=white>" + localizedRecipeName.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "</color> <sprite name=" + recipe.Type + ">";
    }


    /// <summary>
    /// Every click rebuilds the whole details panel for this recipe, so it only shows the recipe
    /// clicked last.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!grimoirePanelRecipeLister.grimoireRecipeDetails.activeInHierarchy)
        {
            grimoirePanelRecipeLister.grimoireRecipeDetails.SetActive(true);
        }


        // Clears the locked styling a previously shown recipe may have left before this recipe's
        // state is applied.
        grimoirePanelRecipeLister.grimoireRecipeDetailsRecipeImage.color = Color.white;
        grimoirePanelRecipeLister.grimoireRecipeDetailsUnlockTipText.gameObject.SetActive(false);
        grimoirePanelRecipeLister.grimoireRecipeDetailsUnlockTipPotion.SetActive(false);
        grimoirePanelRecipeLister.grimoireRecipeDetailsUnlockTipWand.SetActive(false);

        if ((recipe.Type == "Potion" && !GameManager.Instance.unlockedPotions.Contains(recipe.Name)) || (recipe.Type == "Wand" && !GameManager.Instance.unlockedWands.Contains(recipe.Name)))
        {
            localizedRecipeName = "?????";
            localizedDescription = "?????";
            grimoirePanelRecipeLister.grimoireRecipeDetailsRecipeImage.color = new Color(0, 0, 0, .8f);
            if (recipe.Type == "Potion")
            {
                grimoirePanelRecipeLister.grimoireRecipeDetailsUnlockTipPotion.SetActive(true);
            }

            if (recipe.Type == "Wand")
            {
                grimoirePanelRecipeLister.grimoireRecipeDetailsUnlockTipWand.SetActive(true);
            }
        }

        // Instantiate ingredients to show ingredient list
        foreach (Transform child in grimoirePanelRecipeLister.grimoireRecipeDetailsIngredients)
        {
            // Destroy takes effect at the end of the frame, so the new ingredient icons are added
            // next to old ones that are still present.
            Destroy(child.gameObject);
        }

        // Counts only non-empty slots, so ingredients "A", "B" and "" give two passes: A, a plus
        // sign, then B.
        for (int i = 0; i < ingredientsInfo.Where(ingredient => ingredient != string.Empty).ToList().Count; i++)
        {
            GameObject ingredientPrefab = Instantiate(GameManager.Instance.ingredientPrefab, grimoirePanelRecipeLister.grimoireRecipeDetailsIngredients);


            // Finds the ingredient whose Name equals the i-th non-empty slot; FirstOrDefault
            // yields null when no name matches.
            ingredientPrefab.GetComponent<IngredientInfo>().ingredient = GameManager.Instance.ingredients.ingredients.Where(ingredient => ingredient.Name == ingredientsInfo.Where(a => a != string.Empty).ToList()[i]).FirstOrDefault();
            if ((recipe.Type == "Potion" && !GameManager.Instance.unlockedPotions.Contains(recipe.Name)) || (recipe.Type == "Wand" && !GameManager.Instance.unlockedWands.Contains(recipe.Name)))
            {
                // Unless unlockable 101203 is unlocked, a locked recipe's ingredients are
                // darkened, their tooltips turned off, and potion ingredients pulse in size.
                if (!UnlockablesManager.Instance.unlockedUnlockables.Contains(101203))
                {
                    ingredientPrefab.GetComponent<Image>().color = new Color(0, 0, 0, .8f);
                    ingredientPrefab.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().enabled = false;
                    if (recipe.Type != "Wand")
                        LeanTween.scale(ingredientPrefab, new Vector3(1.08f, 1.08f, 1.08f), 1f).setLoopPingPong();
                }

            }

            // Adds a plus sign after every ingredient except the last.
            if (i < ingredientsInfo.Where(ingredient => ingredient != string.Empty).ToList().Count-1)
            {
                GameObject plus = Instantiate(plusPrefab, grimoirePanelRecipeLister.grimoireRecipeDetailsIngredients);
                plus.GetComponent<Image>().color = Color.white;
            }  
        }


        // Turns "/z" into a comma and full-width colon, exclamation mark, question mark,
        // parentheses and semicolon into their ASCII forms, the same mapping the tooltip uses.
        grimoirePanelRecipeLister.grimoireRecipeDetailsRecipeNameText.text = localizedRecipeName.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        grimoirePanelRecipeLister.grimoireRecipeDetailsRecipeImage.sprite = recipeImage.sprite;
        grimoirePanelRecipeLister.grimoireRecipeDetailsRecipeDescriptionText.text = localizedDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
    }
}
