/*
 * ScriptableObject listing Witch rows that Sync replaces with ReadGoogleSheets.FillData's result;
 * GetWitchById scans for one by Id. Each Witch holds names, three sprites, RepUnlock, Bonuses and
 * UnlockCondition text, a demo flag, and a Name/Description pair per suffix.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "WitchList", menuName = "WitchList")]
public class WitchList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<Witch> witches;

    [ContextMenu("Sync")]
    public void Sync()
    {
        // Whole-list replacement: the previous witches are discarded once the callback runs.
        ReadGoogleSheets.FillData<Witch>(sheetId, gId, (list) =>
        {
            witches = list;
        });
    }

    /// <summary>
    /// Returns the first Witch whose Id matches, or null, so callers must handle null for an
    /// unknown id.
    /// </summary>
    public Witch GetWitchById(int id)
    {
        return witches.Where(witch => witch.Id == id).FirstOrDefault();
    }
}

[System.Serializable]

public class Witch
{
	public int Id;
	public int RepUnlock;
	public string Name;
	public string LoreName;
	public Sprite CovenImage;
	public Sprite PortraitImage;
	public Sprite PortraitImageLocked;
	public string Description;
	public bool AvailableInDemo;
	public string Bonuses;
	public string UnlockCondition;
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
