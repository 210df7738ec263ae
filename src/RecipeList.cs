/*
 * A ScriptableObject asset holding a list of Recipe rows that Sync refills through
 * ReadGoogleSheets.FillData, addressed by sheetId and gId. Lookups then read that list in memory:
 * GetRecipeById returns one recipe, and GetRecipesByType returns every recipe of a type. Recipe
 * itself is plain serializable data, with suffixed copies of its text fields for each suffix from
 * _SC to _PL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Adds a RecipeList entry to the editor's Create menu, with that default file name.
/// </summary>
[CreateAssetMenu(fileName = "RecipeList", menuName = "RecipeList")]
public class RecipeList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<Recipe> recipes;

    /// <summary>
    /// ContextMenu makes Sync callable from the asset's inspector menu in the editor.
    /// </summary>
    [ContextMenu("Sync")]
    public void Sync()
    {
        // The callback replaces the whole list with the one delivered, discarding the previous
        // entries rather than merging them.
        ReadGoogleSheets.FillData<Recipe>(sheetId, gId, (list) =>
        {
            recipes = list;
        });
    }

    /// <summary>
    /// Linear scan that returns the first recipe with a matching Id, or null when none matches, so
    /// with duplicate Ids the earlier list entry wins.
    /// </summary>
    public Recipe GetRecipeById(int id)
    {
        return recipes.Where(recipe => recipe.Id == id).FirstOrDefault();
    }

    /// <summary>
    /// Exact, case-sensitive string match on Type; returns a new list, empty rather than null when
    /// nothing matches.
    /// </summary>
    public List<Recipe> GetRecipesByType(string type)
    {
        return recipes.Where(recipe => recipe.Type == type).ToList();
    }
}

[System.Serializable]
public class Recipe
{
    public int Id;
    public string Type;
    public int Tier;
    public string Name;
    public Sprite Image;
    public Sprite GrimoireImage;
    public string Description;
    public string Ingredient1;
    public string Ingredient2;
    public string Ingredient3;
    public string BarColorInfo;
    public float IndicatorDecreaseSpeed;
    public float IndicatorIncreaseForce;
    public int MaxIngredientTier;
    public int TotalIngredientPrice;
    public bool IncludedInDemo;
    public int Price;
    public string Color;
    /// <summary>
    /// From here on, each suffix repeats Type, Name, Description and the three ingredient strings,
    /// six fields per suffix.
    /// </summary>
    public string Type_SC;
    public string Name_SC;
    public string Description_SC; 
    public string Ingredient1_SC;
    public string Ingredient2_SC;
    public string Ingredient3_SC; 
    public string Type_TC;
    public string Name_TC;
    public string Description_TC; 
    public string Ingredient1_TC;
    public string Ingredient2_TC;
    public string Ingredient3_TC; 
    public string Type_J;
    public string Name_J;
    public string Description_J; 
    public string Ingredient1_J;
    public string Ingredient2_J;
    public string Ingredient3_J; 
    public string Type_K;
    public string Name_K;
    public string Description_K; 
    public string Ingredient1_K;
    public string Ingredient2_K;
    public string Ingredient3_K; 
    public string Type_TR;
    public string Name_TR;
    public string Description_TR; 
    public string Ingredient1_TR;
    public string Ingredient2_TR;
    public string Ingredient3_TR; 
    public string Type_G;
    public string Name_G;
    public string Description_G; 
    public string Ingredient1_G;
    public string Ingredient2_G;
    public string Ingredient3_G; 
    public string Type_S;
    public string Name_S;
    public string Description_S; 
    public string Ingredient1_S;
    public string Ingredient2_S;
    public string Ingredient3_S; 
    public string Type_F;
    public string Name_F;
    public string Description_F; 
    public string Ingredient1_F;
    public string Ingredient2_F;
    public string Ingredient3_F; 
    public string Type_P;
    public string Name_P;
    public string Description_P; 
    public string Ingredient1_P;
    public string Ingredient2_P;
    public string Ingredient3_P; 
    public string Type_R;
    public string Name_R;
    public string Description_R; 
    public string Ingredient1_R;
    public string Ingredient2_R;
    public string Ingredient3_R; 
    public string Type_PL;
    public string Name_PL;
    public string Description_PL; 
    public string Ingredient1_PL;
    public string Ingredient2_PL;
    public string Ingredient3_PL; 
}
