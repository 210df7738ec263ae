/*
 * Shows one grimoire sub-panel (recipes, achievements or statistics) and refills it from
 * GameManager data each time it is opened. OnEnable reopens the panel remembered in
 * GameManager.currentGrimoirePanel, or "Recipes" when nothing is remembered yet. OpenPanel
 * switches child visibility under panelsParent, records the choice, and then rebuilds only the
 * content of the panel that was chosen. The recipe and achievement lists are rebuilt from scratch
 * on every open: old entries are destroyed and new prefabs are instantiated.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GrimoirePanel : MonoBehaviour
{
	public Transform panelsParent;
	public TMP_Text thievesHexedText;
	public TMP_Text fortunesToldText;
	public TMP_Text ordersDeliveredText;
	public TMP_Text focusRitualsPerformedText;
	public TMP_Text powerRitualsPerformedText;
	public TMP_Text abundanceRitualsPerformedText;
	public TMP_Text chaosRitualsPerformedText;
	public TMP_Text orderRitualsPerformedText;
	public TMP_Text crystalsMinedText;
	public TMP_Text odditiesFoundText;
	public TMP_Text plantsGrownText;
	public TMP_Text stainsCleanedText;
	public TMP_Text familiarsFedText;
	public Transform achievementsContent;
	public Transform recipesContent;
	public ScrollRect scrollView;

    private void OnEnable()
    {
		// An empty string means no panel has been opened yet in this session.
		if (GameManager.Instance.currentGrimoirePanel == string.Empty)
		{
			OpenPanel("Recipes");
		}
		else
		{
			OpenPanel(GameManager.Instance.currentGrimoirePanel);
		}
	}

	public void OpenPanel(string panelName)
    {
		// Child names must be the panel name plus "Panel". For example, "Recipes" activates
		// "RecipesPanel" and deactivates every other child. A name with no matching child hides
		// them all.
		foreach (Transform panel in panelsParent)
		{
			if (panel.name == panelName + "Panel")
			{
				panel.gameObject.SetActive(true);
			}
			else
			{
				panel.gameObject.SetActive(false);
			}
		}

		// Stored so that the next OnEnable reopens the same panel.
		GameManager.Instance.currentGrimoirePanel = panelName;

		// Names other than these three only change visibility and leave the content as it was.
		if (panelName == "Achievements")
		{
			DisplayAchievements();
		}
		else if (panelName == "Statistics")
		{
			DisplayStatistics();
		}
		else if (panelName == "Recipes")
		{
			DisplayRecipes();
		}
	}

	private void DisplayRecipes()
	{
		// Destroy is deferred to the end of the frame, so old entries are still present while the
		// new ones are added after them.
		foreach (Transform recipeTransform in recipesContent)
		{
			Destroy(recipeTransform.gameObject);
		}

        // Potions come first and wands second. Each group holds only demo-included recipes, sorted
        // by Tier, and OrderBy keeps source order for equal tiers.
        foreach (Recipe recipe in GameManager.Instance.recipes.recipes.Where(recipe => recipe.IncludedInDemo && recipe.Type == "Potion").ToList().OrderBy(recipe => recipe.Tier))
		{
            // The parent is looked up by the name "RecipesContent" rather than through
            // recipesContent, and GameObject.Find only returns active objects, so that panel must
            // already be active, as OpenPanel has just ensured.
            GameObject grimoireRecipePrefab = Instantiate(GameManager.Instance.grimoireRecipePrefab, GameObject.Find("RecipesContent").transform);
			grimoireRecipePrefab.GetComponent<GrimoireRecipeInfo>().recipe = recipe;
			// Handed over so the card's ingredient icons can forward drags to this scroll view.
			grimoireRecipePrefab.GetComponent<GrimoireRecipeInfo>().scrollView = scrollView;
        }

		foreach (Recipe recipe in GameManager.Instance.recipes.recipes.Where(recipe => recipe.IncludedInDemo && recipe.Type == "Wand").ToList().OrderBy(recipe => recipe.Tier))
		{
			GameObject grimoireRecipePrefab = Instantiate(GameManager.Instance.grimoireRecipePrefab, GameObject.Find("RecipesContent").transform);
			grimoireRecipePrefab.GetComponent<GrimoireRecipeInfo>().recipe = recipe;
			grimoireRecipePrefab.GetComponent<GrimoireRecipeInfo>().scrollView = scrollView;
		}
	}

	/// <summary>
	/// Writes the current GameManager counters as plain integers each time the statistics panel is
	/// opened.
	/// </summary>
	private void DisplayStatistics()
	{
		thievesHexedText.text = GameManager.Instance.numOfThievesHexed.ToString();
		fortunesToldText.text = GameManager.Instance.numOfFortunesTold.ToString();
		ordersDeliveredText.text = GameManager.Instance.numOfOrdersDelivered.ToString();
		chaosRitualsPerformedText.text = GameManager.Instance.numOfChaosRitualsPerformed.ToString();
		orderRitualsPerformedText.text = GameManager.Instance.numOfOrderRitualsPerformed.ToString();
		crystalsMinedText.text = GameManager.Instance.numOfCrystalsMined.ToString();
		odditiesFoundText.text = GameManager.Instance.numOfOdditiesFoundInTheLake.ToString();
		plantsGrownText.text = GameManager.Instance.numOfPlantsGrown.ToString();
		stainsCleanedText.text = GameManager.Instance.numOfStainsCleaned.ToString();
		familiarsFedText.text = GameManager.Instance.numOfFamiliarsFed.ToString();
	}

	private void DisplayAchievements()
	{
		foreach (Transform previousAchievements in achievementsContent)
		{
			// As with recipes, removal happens at the end of the frame, after the new entries
			// below are added.
			Destroy(previousAchievements.gameObject);
		}

		foreach (Achievement achievement in GameManager.Instance.achievements.achievements)
		{
            // Creates one entry per achievement in list order, parented by name under the active
            // "AchievementsContent" object.
            GameObject achievementPrefab = Instantiate(GameManager.Instance.achievementPrefab, GameObject.Find("AchievementsContent").transform);
			achievementPrefab.GetComponent<AchievementInfo>().achievement = achievement;
        }
	}
}
