/*
 * ScriptableObject holding Tutorial rows, each an Id with a Message plus one Message per suffix;
 * Sync replaces the list with what ReadGoogleSheets.FillData delivers, and GetTutorialById looks a
 * row up.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "TutorialList", menuName = "TutorialList")]
public class TutorialList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<Tutorial> tutorials;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<Tutorial>(sheetId, gId, (list) =>
        {
            tutorials = list;
        });
    }

    /// <summary>
    /// Linear search that returns the first Tutorial with this Id, or null when none matches.
    /// </summary>
    public Tutorial GetTutorialById(int tutorialId)
    {
        return tutorials.Where(tutorial => tutorial.Id == tutorialId).FirstOrDefault();
    }
}

[System.Serializable]

public class Tutorial
{
    public int Id;
    public string Message;
    public string Message_SC;
    public string Message_TC;
    public string Message_J;
    public string Message_K;
    public string Message_TR;
    public string Message_G;
    public string Message_S;
    public string Message_F;
    public string Message_P;
    public string Message_R;
    public string Message_PL;
}
