/*
 * Stores Familiar rows in an asset that Sync refills through ReadGoogleSheets.FillData with
 * sheetId and gId. GetFamiliarById returns the first entry with a matching Id, or null when there
 * is none.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

[CreateAssetMenu(fileName = "FamiliarList", menuName = "FamiliarList")]
public class FamiliarList : ScriptableObject
{
    public string sheetId;
    public string gId;
    public List<Familiar> familiars;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<Familiar>(sheetId, gId, list => {familiars = list;});
    }

    public Familiar GetFamiliarById(int id)
    {
        return familiars.Where(familiar => familiar.Id == id).FirstOrDefault();
    }
}

[Serializable]
public class Familiar
{
    public int Id;
    public string Name;
    public Sprite Image;
    public string Description;
    public string Bio;
    public string Uniqueness;
}
