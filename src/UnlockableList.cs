/*
 * ScriptableObject listing Unlockable rows that Sync replaces wholesale with
 * ReadGoogleSheets.FillData's result for sheetId and gId; GetUnlockableById searches the list.
 * Each Unlockable pairs a name, image and description, repeated per suffix, with UnlockedBy text
 * and an UnlockedAt number.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "UnlockableList", menuName = "UnlockableList")]
public class UnlockableList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<Unlockable> unlockables;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<Unlockable>(sheetId, gId, (list) =>
        {
            unlockables = list;
        });
    }

    /// <summary>
    /// Returns the first entry whose Id matches, or null; the list must be non-null.
    /// </summary>
    public Unlockable GetUnlockableById(int id)
    {
        return unlockables.Where(unlockable => unlockable.Id == id).FirstOrDefault();
    }
}

/// <summary>
/// Serializable so entries are kept in the asset and shown in the inspector.
/// </summary>
[System.Serializable]

public class Unlockable
{
    public int Id;
    public string UnlockedBy;
    public int UnlockedAt;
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
