/*
 * Keeps the CompanionCard rows in an asset. Sync, an entry in the inspector context menu, gives
 * sheetId, gId and a callback to ReadGoogleSheets.FillData, and the callback replaces companions
 * whole. The two lookups scan that list without changing it: one by CardId, one by Tier. Their
 * results reflect the list as it was when they ran.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

[CreateAssetMenu(fileName = "CompanionList", menuName = "CompanionList")]
public class CompanionList : ScriptableObject
{
    public string sheetId;
    public string gId;
    public List<CompanionCard> companions;

    [ContextMenu("Sync")]
    public void Sync()
    {
        // The previous list object is replaced rather than cleared or merged, so earlier entries
        // survive only if the new list repeats them.
        ReadGoogleSheets.FillData<CompanionCard>(sheetId, gId, list => {companions = list;});
    }

    public CompanionCard GetCompanionCardById(int cardId)
    {
        // Linear scan: with CardIds 4, 9, 4 stored, asking for 4 returns the first of the two; an
        // unknown id returns null.
        return companions.Where(companion => companion.CardId == cardId).FirstOrDefault();
    }

    public List<CompanionCard> GetCompanionCardsByTier(int tier)
    {
        // ToList gives the caller its own list, which is empty when no card has that tier. The
        // cards inside are the same objects as in companions.
        return companions.Where(companion => companion.Tier == tier).ToList();
    }
}

/// <summary>
/// Serializable lets Unity save these fields inside the CompanionList asset. Each suffixed group
/// repeats Name, Special, SpecialName, Description and LoreDescription.
/// </summary>
[Serializable]
public class CompanionCard
{
    public int CardId;
    public string Name;
    public Sprite Image;
    public int Tier;
    public int HealthAmount;
    public string DiceSlot1;
    public string DiceSlot2;
    public string DiceSlot3;
    public string Special;
    public string SpecialName;
    public Sprite SpecialAbilityIcon;
    public string SpecialAbilityColor;
    public bool IncludesSpecial;
    public bool IncludesShield;
    public bool SpecialOnce;
    public bool SpecialImplemented;
    public bool IncludedInDemo;
    public string Description;
    public string LoreDescription;
    public string Name_SC;
    public string Special_SC;
    public string SpecialName_SC;
    public string Description_SC;
    public string LoreDescription_SC;
    public string Name_TC;
    public string Special_TC;
    public string SpecialName_TC;
    public string Description_TC;
    public string LoreDescription_TC;
    public string Name_J;
    public string Special_J;
    public string SpecialName_J;
    public string Description_J;
    public string LoreDescription_J;
    public string Name_K;
    public string Special_K;
    public string SpecialName_K;
    public string Description_K;
    public string LoreDescription_K;
    public string Name_TR;
    public string Special_TR;
    public string SpecialName_TR;
    public string Description_TR;
    public string LoreDescription_TR;
    public string Name_G;
    public string Special_G;
    public string SpecialName_G;
    public string Description_G;
    public string LoreDescription_G;
    public string Name_S;
    public string Special_S;
    public string SpecialName_S;
    public string Description_S;
    public string LoreDescription_S;
    public string Name_F;
    public string Special_F;
    public string SpecialName_F;
    public string Description_F;
    public string LoreDescription_F;
    public string Name_P;
    public string Special_P;
    public string SpecialName_P;
    public string Description_P;
    public string LoreDescription_P;
    public string Name_R;
    public string Special_R;
    public string SpecialName_R;
    public string Description_R;
    public string LoreDescription_R;
    public string Name_PL;
    public string Special_PL;
    public string SpecialName_PL;
    public string Description_PL;
    public string LoreDescription_PL;
}
