/*
 * ScriptableObject holding Ritual rows that Sync replaces with the list ReadGoogleSheets.FillData
 * hands its callback, using sheetId and gId; GetRitualById scans that list. Each Ritual has a
 * name, image, description, an IncludedInGame flag, and a Name/Description pair per suffix.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "RitualList", menuName = "RitualList")]
public class RitualList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<Ritual> rituals;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<Ritual>(sheetId, gId, (list) =>
        {
            // The assignment replaces the list outright.
            rituals = list;
        });
    }

    /// <summary>
    /// Returns the first Ritual whose Id matches, or null if none; rituals must not be null when
    /// this is called.
    /// </summary>
    public Ritual GetRitualById(int id)
    {
        return rituals.Where(ritual => ritual.Id == id).FirstOrDefault();
    }
}

[System.Serializable]

public class Ritual
{
    public int Id;
    public string Name;
    public Sprite Image;
    public string Description;
    public bool IncludedInGame;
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
