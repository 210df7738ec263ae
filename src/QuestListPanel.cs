/*
 * Spawns one quest entry per quest into content, skipping quests not available in the demo, then
 * moves claimable entries to the top.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestListPanel : MonoBehaviour
{
    public Transform content;

    private void Start()
    {
        ListQuests();
    }

    public void ListQuests()
    {
        foreach (Quest quest in GameManager.Instance.quests.quests)
        {
            if (DemoManager.instance.IsDemo() && !quest.AvailableInDemo) continue;

            GameObject questObj = Instantiate(GameManager.Instance.questPrefab, content);
            // Assigned right after Instantiate, before the entry's Start reads it.
            questObj.GetComponent<QuestInfo>().quest = quest;
        }
        // Waits 0.02 seconds so each entry's Start has already set its claim button. Entries are
        // visited in list order and each claimable one becomes first sibling, so claimable quests
        // end up in reverse order.
        LeanTween.delayedCall(0.02f, () =>
        {
            List<GameObject> questObjList = new List<GameObject>();
            questObjList.AddRange(content.GetComponentsInChildren<QuestInfo>().Select(quest => quest.gameObject));
            foreach (GameObject questObj in questObjList)
            {
                if (questObj.GetComponent<QuestInfo>().claimButton.activeInHierarchy)
                {
                    questObj.transform.SetAsFirstSibling();
                }
            }
        });
    }

}
