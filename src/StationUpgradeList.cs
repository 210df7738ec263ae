/*
 * ScriptableObject listing StationUpgrade rows refreshed by Sync from ReadGoogleSheets.FillData
 * with sheetId and gId; lookups by Id and by Category read the in-memory list. Each StationUpgrade
 * holds an id, category, cost, name, image and description, plus a Name/Description pair per
 * suffix.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "StationUpgradeList", menuName = "StationUpgradeList")]
public class StationUpgradeList : ScriptableObject 
{
    public string sheetId;
    public string gId;

    public List<StationUpgrade> stationUpgrades;

    [ContextMenu("Sync")]
    public void Sync() 
    {
        // Replaces stationUpgrades with the delivered list, dropping its earlier contents.
        ReadGoogleSheets.FillData<StationUpgrade>(sheetId, gId, (list) => 
        {
            stationUpgrades = list;
        });
    }

    /// <summary>
    /// Returns the first matching Id, or null when absent.
    /// </summary>
    public StationUpgrade GetStationUpgradeById(int id) 
    {
        return stationUpgrades.Where(stationUpgrade => stationUpgrade.Id == id).FirstOrDefault();
    }

    /// <summary>
    /// Case-sensitive Category filter; returns a new list, empty when nothing matches.
    /// </summary>
    public List<StationUpgrade> GetStationUpgradesByCategory(string category) 
    {
        return stationUpgrades.Where(stationUpgrade => stationUpgrade.Category == category).ToList();
    }
}

[System.Serializable]
    
public class StationUpgrade 
{
    public int Id;
    public string Category;
    public int Cost;
    public string Name;
    public Sprite Image;
    public string Description;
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
