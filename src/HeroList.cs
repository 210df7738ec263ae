/*
 * Keeps the HeroCard rows in an asset. Sync, an inspector context menu entry, hands sheetId, gId
 * and a callback to ReadGoogleSheets.FillData, and the callback replaces heroes whole.
 * GetHeroCardById and GetHeroCardsByTier only read heroes, so their results reflect the last list
 * stored. Each HeroCard is one row, made of base fields followed by suffixed copies of its text
 * fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// CreateAssetMenuAttribute is the full name of the CreateAssetMenu attribute used by the sibling
/// lists. It adds a HeroList entry to the asset creation menu.
/// </summary>
[CreateAssetMenuAttribute(fileName = "HeroList", menuName = "HeroList")]
public class HeroList : ScriptableObject
{
    /// <summary>
    /// sheetId and gId are passed to FillData as they are; nothing here checks them before the
    /// call.
    /// </summary>
    public string sheetId;
    public string gId;
    public List<HeroCard> heroes;

    [ContextMenu("Sync")]
    public void Sync()
    {
        // heroes is reassigned only inside the callback. The old list object is replaced, not
        // cleared or merged.
        ReadGoogleSheets.FillData<HeroCard>(sheetId, gId, list => { heroes = list; });
    }

    public HeroCard GetHeroCardById(int cardId)
    {
        // Linear scan: with CardIds 3, 7, 3 stored, asking for 3 returns the first of the two, and
        // an unknown id returns null. A null heroes makes Where throw ArgumentNullException.
        return heroes.Where(hero => hero.CardId == cardId).FirstOrDefault();
    }

    public List<HeroCard> GetHeroCardsByTier(int tier)
    {
        // A fresh list on each call, empty for a tier with no heroes. Changing its membership does
        // not touch heroes, but the HeroCard objects are shared, so editing a field on one changes
        // the asset's entry.
        return heroes.Where(hero => hero.Tier == tier).ToList();
    }
}

/// <summary>
/// Serializable lets Unity store these fields inside the asset. Each suffixed group repeats nine
/// fields: Name, Special, SpecialName, Description, ToUnlock and the four LoreDescription fields.
/// From the _K group on, ToUnlock comes before Description.
/// </summary>
[Serializable]
public class HeroCard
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
    public bool IncludedInBeta;
    public string ToUnlock;
    public bool IsLocked;
    public string Description;
    public string LoreDescription;
    public string LoreDescriptionEasy;
    public string LoreDescriptionNormal;
    public string LoreDescriptionHard;
    public int SlashVFX;
    public int TrinketSlots;
    public string Name_SC;
    public string Special_SC;
    public string SpecialName_SC;
    public string Description_SC;
    public string ToUnlock_SC;
    public string LoreDescription_SC;
    public string LoreDescriptionEasy_SC;
    public string LoreDescriptionNormal_SC;
    public string LoreDescriptionHard_SC;
    public string Name_TC;
    public string Special_TC;
    public string SpecialName_TC;
    public string Description_TC;
    public string ToUnlock_TC;
    public string LoreDescription_TC;
    public string LoreDescriptionEasy_TC;
    public string LoreDescriptionNormal_TC;
    public string LoreDescriptionHard_TC;
    public string Name_J;
    public string Special_J;
    public string SpecialName_J;
    public string Description_J;
    public string ToUnlock_J;
    public string LoreDescription_J;
    public string LoreDescriptionEasy_J;
    public string LoreDescriptionNormal_J;
    public string LoreDescriptionHard_J;
    public string Name_K;
    public string Special_K;
    public string SpecialName_K;
    public string ToUnlock_K;
    public string Description_K;
    public string LoreDescription_K;
    public string LoreDescriptionEasy_K;
    public string LoreDescriptionNormal_K;
    public string LoreDescriptionHard_K;
    public string Name_TR;
    public string Special_TR;
    public string SpecialName_TR;
    public string ToUnlock_TR;
    public string Description_TR;
    public string LoreDescription_TR;
    public string LoreDescriptionEasy_TR;
    public string LoreDescriptionNormal_TR;
    public string LoreDescriptionHard_TR;
    public string Name_G;
    public string Special_G;
    public string SpecialName_G;
    public string ToUnlock_G;
    public string Description_G;
    public string LoreDescription_G;
    public string LoreDescriptionEasy_G;
    public string LoreDescriptionNormal_G;
    public string LoreDescriptionHard_G;
    public string Name_S;
    public string Special_S;
    public string SpecialName_S;
    public string ToUnlock_S;
    public string Description_S;
    public string LoreDescription_S;
    public string LoreDescriptionEasy_S;
    public string LoreDescriptionNormal_S;
    public string LoreDescriptionHard_S;
    public string Name_F;
    public string Special_F;
    public string SpecialName_F;
    public string ToUnlock_F;
    public string Description_F;
    public string LoreDescription_F;
    public string LoreDescriptionEasy_F;
    public string LoreDescriptionNormal_F;
    public string LoreDescriptionHard_F;
    public string Name_P;
    public string Special_P;
    public string SpecialName_P;
    public string ToUnlock_P;
    public string Description_P;
    public string LoreDescription_P;
    public string LoreDescriptionEasy_P;
    public string LoreDescriptionNormal_P;
    public string LoreDescriptionHard_P;
    public string Name_R;
    public string Special_R;
    public string SpecialName_R;
    public string ToUnlock_R;
    public string Description_R;
    public string LoreDescription_R;
    public string LoreDescriptionEasy_R;
    public string LoreDescriptionNormal_R;
    public string LoreDescriptionHard_R;
    public string Name_PL;
    public string Special_PL;
    public string SpecialName_PL;
    public string ToUnlock_PL;
    public string Description_PL;
    public string LoreDescription_PL;
    public string LoreDescriptionEasy_PL;
    public string LoreDescriptionNormal_PL;
    public string LoreDescriptionHard_PL;

}
