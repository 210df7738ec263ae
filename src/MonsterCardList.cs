/*
 * Keeps the MonsterCard rows in an editable asset. Sync replaces them with the list
 * ReadGoogleSheets.FillData passes back for sheetId and gId. The lookups read that list without
 * changing it: one finds a card by CardId, the other gathers every card of a tier.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

[CreateAssetMenu(fileName = "MonsterCardList", menuName = "MonsterCardList")]
public class MonsterCardList : ScriptableObject
{
    public string sheetId;
    public string gId;
    public List<MonsterCard> monsters;

    [ContextMenu("Sync")]
    public void Sync()
    {
        // monsters is assigned only inside the callback, and the whole list is replaced at once.
        ReadGoogleSheets.FillData<MonsterCard>(sheetId, gId, list => {monsters = list;});
    }

    public MonsterCard GetMonsterCardById(int cardId)
    {
        // Returns the first card with that CardId in list order, or null when none has it.
        return monsters.Where(monster => monster.CardId == cardId).FirstOrDefault();
    }

    public List<MonsterCard> GetMonsterCardsByTier(int tier)
    {
        // Builds a new list on each call, empty for an unused tier. Edits to its membership leave
        // monsters unchanged, but the cards themselves are shared.
        return monsters.Where(monster => monster.Tier == tier).ToList();
    }
}

[Serializable]
public class MonsterCard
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
    public bool ImmuneToDoT;
    public bool ImmuneToPoisonAndShock;
    public string Description;
    public string LoreDescription;
    public int SlashVFX;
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
