/*
 * ScriptableObject listing ShopUpgrade rows; Sync replaces the list with what
 * ReadGoogleSheets.FillData passes to its callback for sheetId and gId, and GetShopUpgradeById and
 * GetShopUpgradesByCategory search that list. Each entry has a cost, an image, a demo flag,
 * SpriteSwappable and IsAnimated flags, a reputation lock with its threshold, and a
 * Name/Description pair per suffix.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "ShopUpgradeList", menuName = "ShopUpgradeList")]
public class ShopUpgradeList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<ShopUpgrade> shopUpgrades;

    [ContextMenu("Sync")]
    public void Sync()
    {
        // The lambda runs when FillData invokes it; only then does shopUpgrades change.
        ReadGoogleSheets.FillData<ShopUpgrade>(sheetId, gId, (list) =>
        {
            shopUpgrades = list;
        });
    }

    /// <summary>
    /// Returns the earliest entry with this Id, or null.
    /// </summary>
    public ShopUpgrade GetShopUpgradeById(int id)
    {
        return shopUpgrades.Where(shopUpgrade => shopUpgrade.Id == id).FirstOrDefault();
    }

    /// <summary>
    /// Exact string comparison; no match gives an empty list.
    /// </summary>
    public List<ShopUpgrade> GetShopUpgradesByCategory(string category)
    {
        return shopUpgrades.Where(shopUpgrade => shopUpgrade.Category == category).ToList();
    }
}

[System.Serializable]
public class ShopUpgrade
{
    public int Id;
    public string Category;
    public int Cost;
    public string Name;
    public Sprite Image;
    public string Description;
    public bool IncludedInDemo;
    public bool SpriteSwappable;
    public bool IsReputationLocked;
    public int ReputationAmountToUnlock;
    public bool IsAnimated;
    public string Name_SC;
    public string Description_SC;
    public string Name_TC;
    public string Description_TC;
    public string Name_J;
    public string Description_J;
    public string Name_K;
    public string Description_K;
    public string Name_TR;
    public string Description_TR;
    public string Name_G;
    public string Description_G;
    public string Name_S;
    public string Description_S;
    public string Name_F;
    public string Description_F; 
    public string Name_P;
    public string Description_P;
    public string Name_R;
    public string Description_R;
    public string Name_PL;
    public string Description_PL;
}
