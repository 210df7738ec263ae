/*
 * ScriptableObject listing SanctuaryUpgrade rows. Sync overwrites the list with whatever
 * ReadGoogleSheets.FillData delivers for sheetId and gId, and two lookups filter it in memory, by
 * Id for one entry or by Category for many. Each upgrade carries a cost, two sprites, a reputation
 * lock flag with its threshold, and a Name/Description pair per suffix.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "SanctuaryUpgradeList", menuName = "SanctuaryUpgradeList")]
public class SanctuaryUpgradeList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<SanctuaryUpgrade> sanctuaryUpgrades;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<SanctuaryUpgrade>(sheetId, gId, (list) =>
        {
            sanctuaryUpgrades = list;
        });
    }

    /// <summary>
    /// The first match wins; returns null when no Id matches.
    /// </summary>
    public SanctuaryUpgrade GetSanctuaryUpgradeById(int id)
    {
        return sanctuaryUpgrades.Where(sanctuaryUpgrade => sanctuaryUpgrade.Id == id).FirstOrDefault();
    }
    
    /// <summary>
    /// Category must match exactly, case included; the result is a fresh list, possibly empty.
    /// </summary>
    public List<SanctuaryUpgrade> GetSanctuaryUpgradesByCategory(string category)
    {
        return sanctuaryUpgrades.Where(sanctuaryUpgrade => sanctuaryUpgrade.Category == category).ToList();
    }
}

/// <summary>
/// Serializable lets each entry be stored in the asset and edited in the inspector.
/// </summary>
[System.Serializable]
    
public class SanctuaryUpgrade
{
    public int Id;
    public string Category;
    public int Cost;
    public string Name;
    public Sprite UpgradeSelectionPanelImage;
    public Sprite Image;
    public string Description;
    public bool IsReputationLocked;
    public int ReputationAmountToUnlock;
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
