/*
 * Handles a reply in the witch chat panel, with the button's GameObject name choosing the effect.
 * Good and Bad change familiarity by one and play a positive or negative sound. Neutral only
 * records the reply, Accept counts a wand order and plays a positive sound, and Reject plays a
 * negative sound. Each handled click then disables every button in the group and fades the panel
 * out. The witch is read from the first child of CovenManager.interactedWitchSlot.
 */
using UnityEngine;
using System.Linq;

public class ChatResponseButton : MonoBehaviour
{
    public GameObject witchChatMessageInfo;

    private void Start()
    {
        // Only the Good, Neutral and Bad buttons are moved, to a random index from 0 to childCount
        // - 1, so their order varies between chats.
        if (transform.name != "AcceptResponse" && transform.name != "RejectResponse")
        {
            transform.SetSiblingIndex(Random.Range(0, transform.parent.childCount));
        }
    }


    public void ChatResponseButtonOnClick()
    {
        // Clicks are ignored until the panel sets canClose.
        if (witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().canClose)
        {
            if (gameObject.name == "GoodResponse")
            {
                // witchCompletionInfoList is indexed by witch id. While the witch's entry is true,
                // familiarity does not change, but the reply is still recorded and a sound plays.
                if (!GameManager.Instance.witchCompletionInfoList[GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot.GetChild(0).GetComponent<WitchInfo>().witch.Id])
                {
                    GameManager.Instance.IncreaseTotalFamiliarityLevel(1);
                    GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot.transform.GetChild(0).GetComponent<WitchInfo>().IncreaseFamiliarityLevel(1);
                }

                witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().responseType = "Good";

                // The sound is drawn at random from those whose names contain the witch's
                // GameObject name, lowercased with spaces removed.
                string witchName = GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot.transform.GetChild(0).GetComponent<WitchInfo>().name.ToLower().Replace(" ", "");

                var witchSoundList = GameManager.Instance.witchPositiveSounds
                .Where(sound => sound.name.Contains(witchName))
                .ToList();

                GameAudioManager.instance.Play(witchSoundList[UnityEngine.Random.Range(0, witchSoundList.Count)]);
            }
            else if (gameObject.name == "NeutralResponse")
            {
                witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().responseType = "Neutral";
            }
            else if (gameObject.name == "BadResponse")
            {
                if (!GameManager.Instance.witchCompletionInfoList[GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot.GetChild(0).GetComponent<WitchInfo>().witch.Id])
                {
                    GameManager.Instance.DecreaseTotalFamiliarityLevel(1);
                    GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot.transform.GetChild(0).GetComponent<WitchInfo>().DecreaseFamiliarityLevel(1);
                }

                witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().responseType = "Bad";

                string witchName = GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot.transform.GetChild(0).GetComponent<WitchInfo>().name.ToLower().Replace(" ", "");

                var witchSoundList = GameManager.Instance.witchNegativeSounds
                .Where(sound => sound.name.Contains(witchName))
                .ToList();

                GameAudioManager.instance.Play(witchSoundList[UnityEngine.Random.Range(0, witchSoundList.Count)]);
            }
            else if (gameObject.name == "AcceptResponse")
            {
                string witchName = GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot.transform.GetChild(0).GetComponent<WitchInfo>().name.ToLower().Replace(" ", "");

                var witchSoundList = GameManager.Instance.witchPositiveSounds
                .Where(sound => sound.name.Contains(witchName))
                .ToList();

                GameAudioManager.instance.Play(witchSoundList[UnityEngine.Random.Range(0, witchSoundList.Count)]);

                witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().responseType = "Accept";
                // Achieve is called on every accept from the tenth one on, not only when the count
                // first reaches 10.
                GameManager.Instance.numOfWandOrdersTakenFromCoven++;

                if (GameManager.Instance.numOfWandOrdersTakenFromCoven >= 10)
                {
                    SteamAchievementManager.Instance.Achieve("Achievement7");
                }
            }
            else if (gameObject.name == "RejectResponse")
            {
                string witchName = GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot.transform.GetChild(0).GetComponent<WitchInfo>().name.ToLower().Replace(" ", "");

                var witchSoundList = GameManager.Instance.witchNegativeSounds
                .Where(sound => sound.name.Contains(witchName))
                .ToList();

                GameAudioManager.instance.Play(witchSoundList[UnityEngine.Random.Range(0, witchSoundList.Count)]);

                witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().responseType = "Reject";
            }

            // Disabling every reply in the group stops a second reply from being sent while the
            // panel fades.
            foreach (Transform child in transform.parent)
            {
                child.GetComponent<UnityEngine.UI.Button>().interactable = false;
            }

            witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().FadeAndDestroyObject();
        }
    }
}
