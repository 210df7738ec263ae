/*
 * Checks the data tables the test host serves and their lookups. One test builds a fresh
 * RecipeList and runs its own Sync against the host's sheet. The others read the host's filled
 * tables through by-id, by-type, by-category, by-name and by-tier lookups. A reflection test
 * checks that every listed row class with "_PL" fields also has one field per language suffix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J05: the data tables filled by their own Sync from the shipped sheets, and their lookups.</summary>
public class DataTableTests : GameTest
{
    [Fact]
    public void SyncReplacesTheListWithTheServedRows()
    {
        // The list is pointed at the host's sheet id with gId "recipes" and prefilled with a stale
        // row of Id 1, so the test can see whether Sync discards old rows or appends to them.
        var recipes = ScriptableObject.CreateInstance<RecipeList>();
        recipes.sheetId = Host.Tables.SheetId;
        recipes.gId = "recipes";
        recipes.recipes = new List<Recipe> { new Recipe { Id = 1 } };
        recipes.Sync();

        // Id 1 missing after Sync shows the served rows replaced the list.
        Assert.Null(recipes.GetRecipeById(1));
        Recipe fondness = recipes.GetRecipeById(4001);
        Assert.Equal("Potion", fondness.Type);
        Assert.Equal(1, fondness.MaxIngredientTier);
        // A blank third ingredient cell comes back as an empty string, not null.
        Assert.Equal(new[] { "ROSE", "SILVER", "" }, new[] { fondness.Ingredient1, fondness.Ingredient2, fondness.Ingredient3 });
        Assert.Equal("G0-2;Y3-5;R6-9", fondness.BarColorInfo);
        Assert.Equal(0.5f, fondness.IndicatorDecreaseSpeed);
        Assert.True(fondness.IncludedInDemo);
        Assert.False(recipes.GetRecipeById(4005).IncludedInDemo);
        // The suffixed fields such as Type_G and Ingredient2_R are filled from their own columns.
        Assert.Equal("Trank", fondness.Type_G);
        Assert.Equal("СЕРЕБРО", fondness.Ingredient2_R);
        // A quoted cell keeps its comma.
        Assert.Equal("Zdobądź więcej reputacji, by odblokować to miejsce",
            Host.Tables.UITexts.GetUITextWithVariableByText("Gain more Reputation to unlock this slot").Text_PL);
    }

    [Fact]
    public void ByIdGivesTheRowOrNull()
    {
        // Unknown ids, including 0, give null rather than throwing.
        Assert.Equal("SILVER", Host.Tables.Ingredients.GetIngredientById(2012).Name);
        Assert.Null(Host.Tables.Ingredients.GetIngredientById(2999));
        Assert.Equal("Void Wand", Host.Tables.Recipes.GetRecipeById(4025).Name);
        Assert.Null(Host.Tables.Recipes.GetRecipeById(0));
        Assert.Null(Host.Tables.Witches.GetWitchById(1013));
        Assert.Null(Host.Tables.Tutorials.GetTutorialById(9999));
        Assert.Null(Host.Tables.Trinkets.GetTrinketById(0));
    }

    [Fact]
    public void TypeCategoryAndNameMatchExactly()
    {
        // Assert.Equal compares the sequences in order, so the result also keeps the order of 2011
        // through 2030. "mineral" in lower case matches nothing, so the match is case-sensitive.
        Assert.Equal(new[] { 2011, 2012, 2013, 2014, 2015, 2029, 2030 }, Host.Tables.Ingredients.GetIngredientsByType("Mineral").Select(i => i.Id));
        Assert.Empty(Host.Tables.Ingredients.GetIngredientsByType("mineral"));
        Assert.Equal(new[] { 5038, 5039, 5040, 5043 }, Host.Tables.ShopUpgrades.GetShopUpgradesByCategory("ACTIVE4").Select(u => u.Id));
        Assert.Empty(Host.Tables.ShopUpgrades.GetShopUpgradesByCategory("Active4"));
        Assert.Empty(Host.Tables.SanctuaryUpgrades.GetSanctuaryUpgradesByCategory("NONE"));
        Assert.Empty(Host.Tables.Recipes.GetRecipesByType("Elixir"));
        Assert.Empty(Host.Tables.WitchLines.GetWitchLinesByWitchId(1013));
        // "Silver" finds nothing while row 2012 is named "SILVER", so name lookups are
        // case-sensitive too.
        Assert.Null(Host.Tables.Ingredients.GetIngredientByName("Silver"));
        Assert.Null(Host.Tables.UITexts.GetUITextWithVariableByText("days left: $"));
    }

    [Fact]
    public void TrinketTierIsAnUpperBoundWhileUpgradeCardTierIsExact()
    {
        // At tier 2, trinkets return 501 and 502, both at or below that tier. Upgrade cards return
        // only tier 2 cards, and tier 0 returns none.
        Assert.Equal(new[] { 501, 502 }, Host.Tables.Trinkets.GetTrinketsByTier(2).Select(t => t.TrinketId));
        Assert.Equal(new[] { 402, 403 }, Host.Tables.UpgradeCards.GetUpgradeCardsByTier(2).Select(c => c.CardId));
        Assert.Empty(Host.Tables.UpgradeCards.GetUpgradeCardsByTier(0));
    }

    [Fact]
    public void EverySuffixNamesAFieldOfEachTranslatedRowClass()
    {
        // Index 0 through 11 is passed to AddSuffixForLocalization, which maps it to a suffix.
        var suffixes = new GameObject("GameManager").AddComponent<LocalizationSuffixManager>();
        Type[] rows =
        {
            typeof(Achievement), typeof(CustomerItem), typeof(CustomerListElement), typeof(Ingredient), typeof(Quest), typeof(Recipe),
            typeof(Ritual), typeof(SanctuaryUpgrade), typeof(ShopUpgrade), typeof(StationUpgrade), typeof(Tutorial), typeof(UITextWithVariable),
            typeof(Unlockable), typeof(Witch), typeof(WitchLine), typeof(BossCard), typeof(CompanionCard), typeof(HeroCard), typeof(Item),
            typeof(LoreBook), typeof(MonsterCard), typeof(Trinket),
        };
        foreach (Type row in rows)
        {
            // `[..^3]` strips "_PL", so "Text_PL" becomes "Text". NotEmpty keeps a class without
            // translations from passing with nothing checked.
            string[] translated = row.GetFields().Where(f => f.Name.EndsWith("_PL")).Select(f => f.Name[..^3]).ToArray();
            Assert.NotEmpty(translated);
            foreach (string field in translated)
                for (int language = 0; language <= 11; language++)
                    Assert.True(row.GetField(field + suffixes.AddSuffixForLocalization(language)) != null, row.Name + "." + field + " in language " + language);
        }
    }

    [Fact]
    public void RunSplitsItsStagesOnStars()
    {
        // Run 1's stage string comes back as three stages in sheet order.
        Assert.Equal(new[] { "Forest", "Swamp", "Crypt" }, Host.Tables.Runs.GetRunById(1).StageList);
    }
}
