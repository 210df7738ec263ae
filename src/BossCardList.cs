/*
 * Keeps the BossCard rows in an editable asset. Sync replaces them with the list
 * ReadGoogleSheets.FillData hands back for the stored sheetId and gId. The two lookups only read
 * that list: one returns a single card by CardId, the other every card of a tier. A lookup run
 * before any Sync sees whatever list the asset already holds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

[CreateAssetMenu(fileName = "BossCardList", menuName = "BossCardList")]
public class BossCardList : ScriptableObject
{
    public string sheetId;
    public string gId;
    public List<BossCard> bosses;

    [ContextMenu("Sync")]
    public void Sync()
    {
        // bosses is assigned only inside the callback, so it changes only when FillData calls
        // back, and then as a whole list.
        ReadGoogleSheets.FillData<BossCard>(sheetId, gId, list => {bosses = list;});
    }

    public BossCard GetBossCardById(int cardId)
    {
        // Returns the first card with that CardId in list order, or null when none has it. A null
        // bosses makes Where throw ArgumentNullException.
        return bosses.Where(boss => boss.CardId == cardId).FirstOrDefault();
    }

    public List<BossCard> GetBossCardsByTier(int tier)
    {
        // Builds a new list on each call, empty for a tier with no cards. Adding to or removing
        // from it leaves bosses unchanged, though the card objects themselves are shared.
        return bosses.Where(boss => boss.Tier == tier).ToList();
    }
}

[Serializable]
public class BossCard
{
    public int CardId;
    public string Name;
    public int Tier;
    public Sprite Image;
    public string DiceSlot1;
    public string DiceSlot2;
    public string DiceSlot3;
    public int Damage;
    public bool IncludesSpecial;
    public bool IncludesShield;
    public int SlashVFX;
    public bool ImmuneToDoT;
    public bool ImmuneToPoisonAndShock;
    public bool IncludedInDemo;
    public string Description;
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
