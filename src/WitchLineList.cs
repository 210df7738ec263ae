/*
 * ScriptableObject listing WitchLine rows that Sync replaces with the list from
 * ReadGoogleSheets.FillData for sheetId and gId. GetWitchLineById returns one line, and
 * GetWitchLinesByWitchId gathers every line sharing a WitchId. Each WitchLine holds a MessageType,
 * a Message and good, neutral and bad responses, with all four texts repeated per suffix.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "WitchLineList", menuName = "WitchLineList")]
public class WitchLineList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<WitchLine> witchLines;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<WitchLine>(sheetId, gId, (list) =>
        {
            witchLines = list;
        });
    }

    /// <summary>
    /// Returns the first line with this Id, or null if none.
    /// </summary>
    public WitchLine GetWitchLineById(int id)
    {
        return witchLines.Where(witchLine => witchLine.Id == id).FirstOrDefault();
    }

    /// <summary>
    /// Filters on WitchId, not Id; the lines come back in list order as a new list, empty when no
    /// line has that WitchId.
    /// </summary>
    public List<WitchLine> GetWitchLinesByWitchId(int witchId)
    {
        return witchLines.Where(witchLine => witchLine.WitchId == witchId).ToList();
    }
}

[System.Serializable]

public class WitchLine
{
    public int Id;
    /// <summary>
    /// WitchId groups many lines under one value, while Id identifies a single line.
    /// </summary>
    public int WitchId;
    public string Name;
    public string MessageType;
    public string Message;
    public string GoodResponse;
    public string NeutralResponse;
    public string BadResponse;
    /// <summary>
    /// From here on, each suffix repeats Message and the three responses, four fields per suffix.
    /// </summary>
    public string Message_SC;
    public string GoodResponse_SC;
    public string NeutralResponse_SC;
    public string BadResponse_SC;
    public string Message_TC;
    public string GoodResponse_TC;
    public string NeutralResponse_TC;
    public string BadResponse_TC;
    public string Message_J;
    public string GoodResponse_J;
    public string NeutralResponse_J;
    public string BadResponse_J;
    public string Message_K;
    public string GoodResponse_K;
    public string NeutralResponse_K;
    public string BadResponse_K;
    public string Message_TR;
    public string GoodResponse_TR;
    public string NeutralResponse_TR;
    public string BadResponse_TR;
    public string Message_G;
    public string GoodResponse_G;
    public string NeutralResponse_G;
    public string BadResponse_G;
    public string Message_S;
    public string GoodResponse_S;
    public string NeutralResponse_S;
    public string BadResponse_S;
    public string Message_F;
    public string GoodResponse_F;
    public string NeutralResponse_F;
    public string BadResponse_F;
    public string Message_P;
    public string GoodResponse_P;
    public string NeutralResponse_P;
    public string BadResponse_P;
    public string Message_R;
    public string GoodResponse_R;
    public string NeutralResponse_R;
    public string BadResponse_R;
    public string Message_PL;
    public string GoodResponse_PL;
    public string NeutralResponse_PL;
    public string BadResponse_PL;
}
