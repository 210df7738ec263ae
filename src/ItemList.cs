/*
 * Keeps the Item rows in an asset refreshed by Sync, which passes sheetId, gId and a callback to
 * ReadGoogleSheets.FillData. The callback replaces items whole. Items can then be fetched singly
 * by ItemId or in bulk by Tier.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

[CreateAssetMenu(fileName = "ItemList", menuName = "ItemList")]
public class ItemList : ScriptableObject
{
    public string sheetId;
    public string gId;
    public List<Item> items;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<Item>(sheetId, gId, list => { items = list; });
    }

    public Item GetItemById(int itemId)
    {
        // Keyed on ItemId; returns the first match or null when no item has that id.
        return items.Where(item => item.ItemId == itemId).FirstOrDefault();
    }

    public List<Item> GetItemsByTier(int tier)
    {
        // Returns a new list each call, empty for an unused tier; the item objects are shared with
        // items.
        return items.Where(item => item.Tier == tier).ToList();
    }

}

[Serializable]
public class Item
{
    public int ItemId;
    public string Name;
    public Sprite InventoryImage;
    public Sprite CardImage;
    public int Tier;
    public string Description;
    /// <summary>
    /// Price is held as a string here, not a number.
    /// </summary>
    public string Price;
    public string ItemType;
    public bool Special;
    public bool Unique;
    public bool Shield;
    public bool IncludedInDemo;
    public bool IncludedInBeta;
    public bool CanAcquireRandomly;
    public string LoreDescription;
    public string Name_SC;
    public string Description_SC;
    public string LoreDescription_SC;
    public string Name_TC;
    public string Description_TC;
    public string LoreDescription_TC;
    public string Name_J;
    public string Description_J;
    public string LoreDescription_J;
    public string Name_K;
    public string Description_K;
    public string LoreDescription_K;
    public string Name_TR;
    public string Description_TR;
    public string LoreDescription_TR;
    public string Name_G;
    public string Description_G;
    public string LoreDescription_G;
    public string Name_S;
    public string Description_S;
    public string LoreDescription_S;
    public string Name_F;
    public string Description_F;
    public string LoreDescription_F;
    public string Name_P;
    public string Description_P;
    public string LoreDescription_P;
    public string Name_R;
    public string Description_R;
    public string LoreDescription_R;
    public string Name_PL;
    public string Description_PL;
    public string LoreDescription_PL;
}
