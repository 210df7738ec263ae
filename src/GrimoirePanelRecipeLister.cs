/*
 * Builds the grimoire's scrolling list for the tab stored in GameManager.currentGrimoireTab and
 * keeps the tab buttons' sprites in step. DisplayRecipes clears recipesContent. It then adds one
 * list element per recipe of the tab's type in tier order, or one customer element per customer,
 * with the two customer tabs split at Id 5220. Outside demo builds, each new element schedules a
 * 0.05 s delayed check, and the element that ends up first clicks itself so its details open.
 * Finally the matching button gets its selected sprite and the others get their default sprite.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GrimoirePanelRecipeLister : MonoBehaviour
{
    public Transform recipesContent;
    /// <summary>
    /// Recipe and customer detail views; bookmark buttons hide both before asking for a rebuild.
    /// </summary>
    public GameObject grimoireRecipeDetails;
    public GameObject grimoireCustomerDetails;
    public TMP_Text grimoireRecipeDetailsRecipeNameText;
    public Image grimoireRecipeDetailsRecipeImage;
    public TMP_Text grimoireRecipeDetailsRecipeDescriptionText;
    public TMP_Text grimoireRecipeDetailsUnlockTipText;
    public Transform grimoireRecipeDetailsIngredients;
    public TMP_Text grimoireCustomerDetailsCustomerNameText;
    public Image grimoireCustomerDetailsCustomerImage;
    public TMP_Text grimoireCustomerDetailsCustomerDescriptionText;
    public Button potionButton;
    public Button wandButton;
    public Button charmButton;
    public Button curseButton;
    public Button customersButton;
    public Button specialCustomersButton;
    public Sprite potionButtonSelectedSprite;
    public Sprite wandButtonSelectedSprite;
    public Sprite charmButtonSelectedSprite;
    public Sprite curseButtonSelectedSprite;
    public Sprite potionButtonDefaultSprite;
    public Sprite wandButtonDefaultSprite;
    public Sprite charmButtonDefaultSprite;
    public Sprite curseButtonDefaultSprite;
    public Sprite customersButtonSelectedSprite;
    public Sprite specialCustomersButtonSelectedSprite;
    public Sprite customersButtonDefaultSprite;
    public Sprite specialCustomersButtonDefaultSprite;
    public GameObject grimoireRecipeDetailsUnlockTipPotion;
    public GameObject grimoireRecipeDetailsUnlockTipWand;
    /// <summary>
    /// Shown when unlockable 101203 is unlocked; Start never hides it, so it otherwise keeps its
    /// scene state.
    /// </summary>
    public GameObject cleosNotes;

    private void Start()
    {
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(101203))
        {
            cleosNotes.SetActive(true);
        }
        // Builds the list once at start; later rebuilds come from bookmark buttons calling
        // DisplayRecipes.
        DisplayRecipes();
    }

    public void DisplayRecipes()
    {
        // Destroy only takes effect at the end of the frame, so the old elements keep their
        // sibling indices until then.
        foreach (Transform recipeTransform in recipesContent)
        {
            Destroy(recipeTransform.gameObject);
        }

        // An empty tab means no bookmark has been clicked yet, so the potion list is shown. The
        // tab value itself stays empty.
        if (GameManager.Instance.currentGrimoireTab == string.Empty)
        {
            if (DemoManager.instance.IsDemo())
            {
                // Demo builds list only demo-included potions and schedule no automatic click.
                foreach (Recipe recipe in GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Potion" && recipe.IncludedInDemo).ToList().OrderBy(recipe => recipe.Tier))
                {
                    GameObject grimoireRecipePrefab = Instantiate(GameManager.Instance.grimoireRecipeListElementPrefab, recipesContent);
                    grimoireRecipePrefab.GetComponent<GrimoireRecipeListElementInfo>().recipe = recipe;
                }
            }
            else
            {
                foreach (Recipe recipe in GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == "Potion").ToList().OrderBy(recipe => recipe.Tier))
                {
                    GameObject instantiatedRecipe = Instantiate(GameManager.Instance.grimoireRecipeListElementPrefab, recipesContent);
                    instantiatedRecipe.GetComponent<GrimoireRecipeListElementInfo>().recipe = recipe;

					// Because the old children are removed only at the end of the frame, a new
					// element's sibling index is offset by their count. Example: with 8 old and 5
					// new children, the first new one sits at index 8. The short delay lets the
					// removal finish so that it then sits at index 0.
					LeanTween.delayedCall(0.05f, () =>
					{
						// Every element schedules its own callback but only the one at index 0
						// acts. For example, 12 potions give 12 callbacks and one click. Each
						// lambda captures its own loop-scoped element, and it passes null because
						// no real pointer event exists.
						if (instantiatedRecipe.transform.GetSiblingIndex() == 0)
						{
							instantiatedRecipe.GetComponent<GrimoireRecipeListElementInfo>().OnPointerClick(null);
						}
					});
                }
            }

            // Only the potion button's sprite is set on this path; the other buttons keep whatever
            // sprite they had.
            potionButton.GetComponent<Image>().sprite = potionButtonSelectedSprite;

            // Returning here skips the sprite switch below.
            return;
        }

        if (DemoManager.instance.IsDemo())
        {
            // In demo builds every tab, including the customer tabs, is treated as a recipe Type
            // filter, and no automatic click is scheduled.
            foreach (Recipe recipe in GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == GameManager.Instance.currentGrimoireTab && recipe.IncludedInDemo).ToList().OrderBy(recipe => recipe.Tier))
            {
                GameObject grimoireRecipePrefab = Instantiate(GameManager.Instance.grimoireRecipeListElementPrefab, recipesContent);
                grimoireRecipePrefab.GetComponent<GrimoireRecipeListElementInfo>().recipe = recipe;
            }
        }
        else
        {
            // Any other tab name is matched against recipe Type. For example, "Wand" lists recipes
            // whose Type is "Wand", ordered by Tier.
            if (GameManager.Instance.currentGrimoireTab != "Customers" && GameManager.Instance.currentGrimoireTab != "SpecialCustomers")
            {
                foreach (Recipe recipe in GameManager.Instance.recipes.recipes.Where(recipe => recipe.Type == GameManager.Instance.currentGrimoireTab).ToList().OrderBy(recipe => recipe.Tier))
                {
                    GameObject instantiatedRecipe = Instantiate(GameManager.Instance.grimoireRecipeListElementPrefab, recipesContent);
                    instantiatedRecipe.GetComponent<GrimoireRecipeListElementInfo>().recipe = recipe;

					LeanTween.delayedCall(0.05f, () =>
					{
						if (instantiatedRecipe.transform.GetSiblingIndex() == 0)
						{
							instantiatedRecipe.GetComponent<GrimoireRecipeListElementInfo>().OnPointerClick(null);
						}
					});
                }
            }
            else if (GameManager.Instance.currentGrimoireTab == "Customers")
            {
                // Customers with Id up to and including 5220 go here, and those above go to
                // SpecialCustomers, so each customer falls into exactly one tab. Customers keep
                // source order and are not sorted.
                foreach (CustomerListElement customer in GameManager.Instance.customers.customerListElements.Where(customer => customer.Id <= 5220))
                {
                    var instantiatedCustomer = Instantiate(GameManager.Instance.grimoireCustomerListElementPrefab, recipesContent);
                    instantiatedCustomer.GetComponent<GrimoireCustomerInfo>().customer = customer;

					// The same delayed first-element click as for recipes opens the first
					// customer's details.
					LeanTween.delayedCall(0.05f, () =>
					{
						if (instantiatedCustomer.transform.GetSiblingIndex() == 0)
						{
							instantiatedCustomer.GetComponent<GrimoireCustomerInfo>().OnPointerClick(null);
						}
					});
				}
            }
            else if (GameManager.Instance.currentGrimoireTab == "SpecialCustomers")
            {
                foreach (CustomerListElement customer in GameManager.Instance.customers.customerListElements.Where(customer => customer.Id > 5220))
                {
                    var instantiatedCustomer = Instantiate(GameManager.Instance.grimoireCustomerListElementPrefab, recipesContent);
                    instantiatedCustomer.GetComponent<GrimoireCustomerInfo>().customer = customer;

					LeanTween.delayedCall(0.05f, () =>
					{
						if (instantiatedCustomer.transform.GetSiblingIndex() == 0)
						{
							instantiatedCustomer.GetComponent<GrimoireCustomerInfo>().OnPointerClick(null);
						}
					});
				}
            }
        }

        // One button gets its selected sprite and the other five are reset. A tab name outside
        // these cases leaves every sprite unchanged.
        switch (GameManager.Instance.currentGrimoireTab)
        {
            case "Potion":
                potionButton.GetComponent<Image>().sprite = potionButtonSelectedSprite;
                wandButton.GetComponent<Image>().sprite = wandButtonDefaultSprite;
                charmButton.GetComponent<Image>().sprite = charmButtonDefaultSprite;
                curseButton.GetComponent<Image>().sprite = curseButtonDefaultSprite;
                customersButton.GetComponent<Image>().sprite = customersButtonDefaultSprite;
                specialCustomersButton.GetComponent<Image>().sprite = specialCustomersButtonDefaultSprite;
                break;
            case "Wand":
                wandButton.GetComponent<Image>().sprite = wandButtonSelectedSprite;
                potionButton.GetComponent<Image>().sprite = potionButtonDefaultSprite;
                charmButton.GetComponent<Image>().sprite = charmButtonDefaultSprite;
                curseButton.GetComponent<Image>().sprite = curseButtonDefaultSprite;
                customersButton.GetComponent<Image>().sprite = customersButtonDefaultSprite;
                specialCustomersButton.GetComponent<Image>().sprite = specialCustomersButtonDefaultSprite;
                break;
            case "Charm":
                charmButton.GetComponent<Image>().sprite = charmButtonSelectedSprite;
                potionButton.GetComponent<Image>().sprite = potionButtonDefaultSprite;
                wandButton.GetComponent<Image>().sprite = wandButtonDefaultSprite;
                curseButton.GetComponent<Image>().sprite = curseButtonDefaultSprite;
                customersButton.GetComponent<Image>().sprite = customersButtonDefaultSprite;
                specialCustomersButton.GetComponent<Image>().sprite = specialCustomersButtonDefaultSprite;
                break;
            case "Curse":
                curseButton.GetComponent<Image>().sprite = curseButtonSelectedSprite;
                potionButton.GetComponent<Image>().sprite = potionButtonDefaultSprite;
                wandButton.GetComponent<Image>().sprite = wandButtonDefaultSprite;
                charmButton.GetComponent<Image>().sprite = charmButtonDefaultSprite;
                customersButton.GetComponent<Image>().sprite = customersButtonDefaultSprite;
                specialCustomersButton.GetComponent<Image>().sprite = specialCustomersButtonDefaultSprite;
                break;
            case "Customers":
                customersButton.GetComponent<Image>().sprite = customersButtonSelectedSprite;
                potionButton.GetComponent<Image>().sprite = potionButtonDefaultSprite;
                wandButton.GetComponent<Image>().sprite = wandButtonDefaultSprite;
                charmButton.GetComponent<Image>().sprite = charmButtonDefaultSprite;
                curseButton.GetComponent<Image>().sprite = curseButtonDefaultSprite;
                specialCustomersButton.GetComponent<Image>().sprite = specialCustomersButtonDefaultSprite;
                break;
            case "SpecialCustomers":
                specialCustomersButton.GetComponent<Image>().sprite = specialCustomersButtonSelectedSprite;
                potionButton.GetComponent<Image>().sprite = potionButtonDefaultSprite;
                wandButton.GetComponent<Image>().sprite = wandButtonDefaultSprite;
                charmButton.GetComponent<Image>().sprite = charmButtonDefaultSprite;
                curseButton.GetComponent<Image>().sprite = curseButtonDefaultSprite;
                customersButton.GetComponent<Image>().sprite = customersButtonDefaultSprite;
                break;
        }
    }
}
