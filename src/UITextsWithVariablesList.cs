/*
 * ScriptableObject holding UITextWithVariable rows, each an Id, a base Text and its suffixed
 * counterparts; Sync replaces the list from ReadGoogleSheets.FillData.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "UITextsWithVariablesList", menuName = "UITextsWithVariablesList")]
public class UITextsWithVariablesList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<UITextWithVariable> texts;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<UITextWithVariable>(sheetId, gId, (list) =>
        {
            texts = list;
        });
    }

    /// <summary>
    /// Looks up by the base Text string itself, not by Id: an exact, case-sensitive match returns
    /// the first row, otherwise null.
    /// </summary>
    public UITextWithVariable GetUITextWithVariableByText(string text)
    {
        return texts.Where(uiText => uiText.Text == text).FirstOrDefault();
    }
}

[System.Serializable]
public class UITextWithVariable
{
    public int Id;
    public string Text;
    public string Text_SC;
    public string Text_TC;
    public string Text_J;
    public string Text_K;
    public string Text_TR;
    public string Text_G;
    public string Text_S;
    public string Text_F;
    public string Text_P;
    public string Text_R;
    public string Text_PL;
}
