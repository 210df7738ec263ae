/*
 * Opens the grimoire at the crafting station and checks its recipe list, its customer and special
 * customer tabs, its statistics and achievements pages, and that it refuses to open while a potion
 * is brewing. OpenGrimoire opens the shop, moves to the station, clicks the grimoire and returns
 * the panel it creates. Listed<T> reads one string from each component T under the lister's
 * recipesContent, whichever tab currently fills it. The tests read most of their state from
 * GameManager.Instance.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>J23: the grimoire at the crafting station, its recipe and customer lists, bookmarks and pages.</summary>
public class GrimoireTests : GameTest
{
    /// <summary>
    /// Waits half a second after the click so that the panel has been created before it is looked
    /// up.
    /// </summary>
    static GameObject OpenGrimoire()
    {
        Host.Play.OpenShop();
        Host.Play.GoTo(GameManager.Instance.craftingStationParent);
        Pointer.Click(GameObject.Find("Grimoire"));
        Engine.Run(0.5f);
        return GameObject.Find("GrimoirePanelNEW(Clone)");
    }

    static string[] Listed<T>(System.Func<T, string> name) where T : Component
        => GameObject.Find("GrimoirePanel").GetComponent<GrimoirePanelRecipeLister>().recipesContent.GetComponentsInChildren<T>().Select(name).ToArray();

    [Fact]
    public void OpeningTheGrimoireListsPotionsByTierAndShowsTheFirst()
    {
        GameObject panel = OpenGrimoire();

        // The panel is parented to the crafting station, so it belongs to that view.
        Assert.Equal(GameManager.Instance.craftingStationParent.transform, panel.transform.parent);
        Assert.Equal("Recipes", GameManager.Instance.currentGrimoirePanel);
        int[] tiers = GameObject.Find("GrimoirePanel").GetComponent<GrimoirePanelRecipeLister>().recipesContent
            .GetComponentsInChildren<GrimoireRecipeListElementInfo>().Select(r => r.tier).ToArray();
        // Every potion recipe gets one row, whether it is locked or not.
        Assert.Equal(GameManager.Instance.recipes.GetRecipesByType("Potion").Count, tiers.Length);
        // The rows are in ascending order of tier.
        Assert.Equal(tiers.OrderBy(t => t), tiers);
        var details = GameObject.Find("GrimoirePanel").GetComponent<GrimoirePanelRecipeLister>();
        Assert.True(details.grimoireRecipeDetails.activeSelf);
        // When it opens, the details pane shows the first unlocked potion.
        Assert.Equal(GameManager.Instance.unlockedPotions[0], details.grimoireRecipeDetailsRecipeNameText.text);
    }

    [Fact]
    public void LockedRecipesAndCustomersShowAsQuestionMarks()
    {
        OpenGrimoire();
        string[] names = Listed<GrimoireRecipeListElementInfo>(r => r.localizedRecipeName);
        // At least one locked recipe is listed under the placeholder name, while every unlocked
        // potion is listed under its own name.
        Assert.Contains("?????", names);
        Assert.All(GameManager.Instance.unlockedPotions, unlocked => Assert.Contains(unlocked, names));
        // "/z" in a name stands for a comma.
        Assert.Contains(Listed<TwoPm.TooltipDemo.ReactToPointer>(r => r.TooltipMessage), t => t.Contains("Potion of Fortune, Plenty"));

        Pointer.Click(GameObject.Find("CustomersBookmark"));
        Engine.Run(0.2f);
        var customers = GameObject.Find("GrimoirePanel").GetComponent<GrimoirePanelRecipeLister>().recipesContent.GetComponentsInChildren<GrimoireCustomerInfo>();
        // The regular customers tab lists only ids up to 5220; the special tab below lists only
        // ids above it.
        Assert.All(customers, c => Assert.True(c.id <= 5220));
        // Exactly one customer has the "Middler" class, and it is still locked, so its name is
        // hidden.
        Assert.Equal("?????", customers.Single(c => c.customerClass == "Middler").localizedCustomerName);

        Pointer.Click(GameObject.Find("SpecialCustomersBookmark"));
        Engine.Run(0.2f);
        Assert.All(GameObject.Find("GrimoirePanel").GetComponent<GrimoirePanelRecipeLister>().recipesContent.GetComponentsInChildren<GrimoireCustomerInfo>(),
            c => Assert.True(c.id > 5220));
        Assert.Equal("SpecialCustomers", GameManager.Instance.currentGrimoireTab);
    }

    [Fact]
    public void StatisticsAndAchievementPagesShowTheCounters()
    {
        GameObject panel = OpenGrimoire();
        GameManager.Instance.numOfStainsCleaned = 7;
        Pointer.Click(panel.transform.Find("StatisticsBookmark").gameObject);
        // No engine time passes here, so the statistics text has to be filled during the click
        // itself.
        Assert.Equal("7", panel.GetComponent<GrimoirePanel>().stainsCleanedText.text);

        Pointer.Click(panel.transform.Find("AchievementsBookmark").gameObject);
        Engine.Step();
        // The achievements page creates one child for each achievement that the manager holds.
        Assert.Equal(GameManager.Instance.achievements.achievements.Count, panel.GetComponent<GrimoirePanel>().achievementsContent.childCount);
    }

    [Fact]
    public void NoGrimoireWhileBrewing()
    {
        Host.Play.OpenShop();
        Host.Play.GoTo(GameManager.Instance.craftingStationParent);
        // Sets the brewing flag directly, so the click below is made while a potion counts as
        // brewing.
        GameManager.Instance.isBrewingPotion = true;
        Pointer.Click(GameObject.Find("Grimoire"));
        Engine.Step();
        Assert.Null(GameObject.Find("GrimoirePanelNEW(Clone)"));
    }
}
