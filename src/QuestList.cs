/*
 * Holds Quest rows in an asset that Sync replaces through ReadGoogleSheets.FillData. GetQuestById
 * searches them by Id and returns the first match or null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[CreateAssetMenu(fileName = "QuestList", menuName = "QuestList")]
public class QuestList : ScriptableObject
{
    public string sheetId;
    public string gId;
    public List<Quest> quests;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<Quest>(sheetId, gId, list => {quests = list;});
    }

    public Quest GetQuestById(int id)
    {
        return quests.Where(quest => quest.Id == id).FirstOrDefault();
    }
}
