/*
 * ScriptableObject listing UpgradeCard rows synced through ReadGoogleSheets.FillData; lookups find
 * one card by CardId or all cards of one exact Tier. UpgradeCard has no suffixed text copies.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "UpgradeCardList", menuName = "UpgradeCardList")]
public class UpgradeCardList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<UpgradeCard> upgradeCards;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<UpgradeCard>(sheetId, gId, (list) =>
        {
            upgradeCards = list;
        });
    }

    public UpgradeCard GetUpgradeCardById(int cardId)
    {
        // Returns the first card with this CardId, or null.
        return upgradeCards.Where(upgradeCard => upgradeCard.CardId == cardId).FirstOrDefault();
    }

    /// <summary>
    /// Exact Tier match, unlike TrinketList's at-or-below filter; tier 3 returns only Tier 3 cards.
    /// </summary>
    public List<UpgradeCard> GetUpgradeCardsByTier(int tier)
    {
        return upgradeCards.Where(upgradeCard => upgradeCard.Tier == tier).ToList();
    }
}

[System.Serializable]

public class UpgradeCard
{
    public int CardId;
    public string Name;
    public int Tier;
    public string Special;
    public string DiceSlot1;
    public string DiceSlot2;
    public string DiceSlot3;
    public Sprite Image;
    public string Description;
    public bool IncludedInDemo;
}
