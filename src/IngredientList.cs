/*
 * Keeps the Ingredient rows in an asset that Sync refreshes through ReadGoogleSheets.FillData with
 * sheetId and gId. Four read-only lookups scan that list. Two return a single ingredient by Id or
 * by Name, and two return new lists by Type or by Tier. All of them see whatever list the last
 * callback stored.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

[CreateAssetMenu(fileName = "IngredientList", menuName = "IngredientList")]
public class IngredientList : ScriptableObject
{
    public string sheetId;
    public string gId;
    public List<Ingredient> ingredients;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<Ingredient>(sheetId, gId, list => {ingredients = list;});
    }

    public Ingredient GetIngredientById(int id)
    {
        // Returns the first Id match in list order, or null.
        return ingredients.Where(ingredient => ingredient.Id == id).FirstOrDefault();
    }

    public List<Ingredient> GetIngredientsByType(string type)
    {
        // Exact, case-sensitive match on the base Type field; the result is empty when nothing
        // matches.
        return ingredients.Where(ingredient => ingredient.Type == type).ToList();
    }

    public Ingredient GetIngredientByName(string name)
    {
        // Compares only against the base Name, never the suffixed Name fields, exactly and
        // case-sensitively. It returns the first match or null, so a name shared by two
        // ingredients yields the earlier one.
        return ingredients.Where(ingredient => ingredient.Name == name).FirstOrDefault();
    }

    public List<Ingredient> GetIngredientsByTier(int tier)
    {
        // Returns a new list each call; its elements are the same objects held in ingredients.
        return ingredients.Where(ingredient => ingredient.Tier == tier).ToList();
    }
}

[Serializable]
public class Ingredient
{
    public int Id;
    public string Type;
    public int Tier;
    public string Name;
    public Sprite Image;
    public string Description;
    public int Price;
    public int BloomTime;
    public bool IncludedInDemo;
    public string Color;
    public string Type_SC;
    public string Name_SC;
    public string Description_SC;
    public string Type_TC;
    public string Name_TC;
    public string Description_TC;
    public string Type_J;
    public string Name_J;
    public string Description_J;
    public string Type_K;
    public string Name_K;
    public string Description_K;
    public string Type_TR;
    public string Name_TR;
    public string Description_TR;
    public string Type_G;
    public string Name_G;
    public string Description_G;
    public string Type_S;
    public string Name_S;
    public string Description_S;
    public string Type_F;
    public string Name_F;
    public string Description_F;
    public string Type_P;
    public string Name_P;
    public string Description_P;
    public string Type_R;
    public string Name_R;
    public string Description_R;
    public string Type_PL;
    public string Name_PL;
    public string Description_PL;
}
