/*
 * Keeps the CustomerItem rows in an asset and refreshes them through ReadGoogleSheets.FillData
 * when Sync runs from the context menu. Items can then be fetched one at a time by Id or grouped
 * by their Type string. Both lookups read the list the last callback stored.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

[CreateAssetMenu(fileName = "CustomerItemList", menuName = "CustomerItemList")]
public class CustomerItemList : ScriptableObject
{
    public string sheetId;
    public string gId;
    public List<CustomerItem> customerItems;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<CustomerItem>(sheetId, gId, list => {customerItems = list;});
    }

    public CustomerItem GetCustomerItemById(int id)
    {
        // The lambda parameter reuses the name CustomerItem, which hides the type inside the
        // lambda. The first Id match is returned, or null.
        return customerItems.Where(CustomerItem => CustomerItem.Id == id).FirstOrDefault();
    }

    public List<CustomerItem> GetCustomerItemsByType(string type)
    {
        // Type is compared with string ==, which is exact and case-sensitive, and only against the
        // base Type field, not the suffixed ones. Passing null collects the items whose Type is
        // null.
        return customerItems.Where(CustomerItem => CustomerItem.Type == type).ToList();
    }
}

[Serializable]
public class CustomerItem
{
    public int Id;
    public string Type;
    public string Name;
    public Sprite OrderBubbleImage;
    public Sprite EnchantmentImage;
    public string Description;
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
