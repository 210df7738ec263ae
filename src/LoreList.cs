/*
 * Keeps the LoreBook rows in an asset. Sync, run from the inspector context menu, refills it
 * through ReadGoogleSheets.FillData with sheetId and gId. GetLoreBookById returns one book by
 * LoreId from whatever list the last callback stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "LoreList", menuName = "LoreList")]
public class LoreList : ScriptableObject
{
    public string sheetId;
    public string gId;
    public List<LoreBook> loreBooks;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<LoreBook>(sheetId, gId, list => {loreBooks = list;});
    }

    public LoreBook GetLoreBookById(int loreId)
    {
        // Returns the first book whose LoreId matches, or null. A null loreBooks makes Where
        // throw.
        return loreBooks.Where(lore => lore.LoreId == loreId).FirstOrDefault();
    }
}

[Serializable]
public class LoreBook
{
    public int LoreId;
    public string Title;
    public Sprite LoreImage;
    public string Lore;
    public string Title_SC;
    public string Lore_SC;
    public string Title_TC;
    public string Lore_TC;
    public string Title_J;
    public string Lore_J;
    public string Title_K;
    public string Lore_K;
    public string Title_TR;
    public string Lore_TR;
    public string Title_G;
    public string Lore_G;
    public string Title_S;
    public string Lore_S;
    public string Title_F;
    public string Lore_F;
    public string Title_P;
    public string Lore_P;
    public string Title_R;
    public string Lore_R;
    public string Title_PL;
    public string Lore_PL;
}
