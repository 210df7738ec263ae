/*
 * ScriptableObject listing Trinket rows; Sync replaces them with the list
 * ReadGoogleSheets.FillData delivers for sheetId and gId. GetTrinketById finds one trinket by
 * TrinketId, while GetTrinketsByTier returns every trinket up to a tier, not just that tier. Each
 * Trinket carries a tier, several flags, a description and lore text, with Name, Description and
 * LoreDescription repeated per suffix.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "TrinketList", menuName = "TrinketList")]
public class TrinketList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<Trinket> trinkets;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<Trinket>(sheetId, gId, (list) =>
        {
            trinkets = list;
        });
    }

    /// <summary>
    /// Keyed on TrinketId, not Id; returns the first match or null.
    /// </summary>
    public Trinket GetTrinketById(int trinketId)
    {
        return trinkets.Where(Trinket => Trinket.TrinketId == trinketId).FirstOrDefault();
    }

    /// <summary>
    /// Uses &lt;=, so tier 2 returns every trinket with Tier 2 or lower, in list order; a tier
    /// below all entries gives an empty list.
    /// </summary>
    public List<Trinket> GetTrinketsByTier(int tier)
    {
        return trinkets.Where(Trinket => Trinket.Tier <= tier).ToList();
    }
}

[System.Serializable]

public class Trinket
{
    public int TrinketId;
    public string Name;
    public Sprite InventoryImage;
    public int Tier;
    public string Description;
    public bool Special;
    public bool Unique;
    public bool Shield;
    public bool IncludedInDemo;
    public bool IncludedInGame;
    public string LoreDescription;
    /// <summary>
    /// Each suffix carries Name, Description and LoreDescription.
    /// </summary>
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
