/*
 * Runs one chat with a seated witch. It marks the witch as interacted, records the slot and "Chat"
 * on the CovenManager, picks a line by witch id and chat progress, and advances that progress. It
 * then spawns a message panel under Coven, fades it in with a hello sound, and fills it with the
 * witch's name, a Spine skeleton and the localized message and three replies. The witch's
 * WitchInfo is read two levels above this button, and the slot three levels above.
 */
using System.Linq;
using UnityEngine;

public class ChatButton : MonoBehaviour
{
    public void Chat()
    {
        // Once alreadyInteracted is set, further clicks on this witch do nothing here.
        if (!transform.parent.parent.GetComponent<WitchInfo>().alreadyInteracted)
        {
            transform.parent.parent.GetComponent<WitchInfo>().alreadyInteracted = true;
            GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot = transform.parent.parent.parent;
            GameObject.Find("Coven").GetComponent<CovenManager>().selectedInteraction = "Chat";

            int witchId = transform.parent.parent.GetComponent<WitchInfo>().id;
            int chatProgress = GameManager.Instance.witchChatProgresses[witchId];

            // Progress 11 is the ceiling. From then on a random line from Chat2 to Chat10 is used,
            // because the integer Random.Range excludes its upper bound.
            if (chatProgress == 11)
            {
                chatProgress = Random.Range(2, 11);
            }

            // The line is matched by witch id and MessageType "Chat" plus progress; progress 3
            // looks for "Chat3". FirstOrDefault yields null when nothing matches.
            WitchLine chosenLine = GameManager.Instance.witchLines.witchLines.Where(line => line.WitchId == transform.parent.parent.GetComponent<WitchInfo>().id && line.MessageType == "Chat" + chatProgress.ToString()).FirstOrDefault();
            // Progress advances after the line is chosen and is capped at 11. A stored 10 picks
            // Chat10 and becomes 11, so every later chat is random.
            GameManager.Instance.witchChatProgresses[witchId]++;

            if (GameManager.Instance.witchChatProgresses[witchId] >= 11)
            {
                GameManager.Instance.witchChatProgresses[witchId] = 11;
            }

            // Each localized field is found by reflection: a base name plus the suffix for the
            // current language index. The values are cast to string further down.
            var wm = chosenLine.GetType().GetField("Message" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(chosenLine);
            var goodResponse = chosenLine.GetType().GetField("GoodResponse" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(chosenLine);
            var neutralResponse = chosenLine.GetType().GetField("NeutralResponse" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(chosenLine);
            var badResponse = chosenLine.GetType().GetField("BadResponse" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(chosenLine);

            GameObject witchChatMessageGO = Instantiate(GameManager.Instance.witchChatMessageInfoPrefab, GameObject.Find("Coven").transform);
            witchChatMessageGO.GetComponent<CanvasGroup>().alpha = 0;
            

            // The panel starts transparent and fades in over 0.25 s. When the fade ends, a random
            // hello sound is played from those whose names contain the witch's GameObject name,
            // lowercased with spaces removed.
            LeanTween.alphaCanvas(witchChatMessageGO.GetComponent<CanvasGroup>(), 1, 0.25f)
                .setOnComplete(() => {

                    string witchName = transform.parent.parent.GetComponent<WitchInfo>().name.ToLower().Replace(" ", "");

                    var witchSoundList = GameManager.Instance.witchHelloSounds
                    .Where(sound => sound.name.Contains(witchName))
                    .ToList();

                    GameAudioManager.instance.Play(witchSoundList[UnityEngine.Random.Range(0, witchSoundList.Count)]);
                });
            
            witchChatMessageGO.GetComponent<WitchChatMessageInfo>().witchNameText.text = transform.parent.parent.GetComponent<WitchInfo>().localizedName;

            // The skeleton asset is the first one whose name contains the sprite name, lowercased
            // with "_sitting" removed. Initialize(true) rebuilds the graphic with that asset.
            string witchName123 = transform.parent.parent.GetComponent<UnityEngine.UI.Image>().sprite.name.ToLower().Replace("_sitting", "");

            witchChatMessageGO.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.skeletonDataAsset = witchChatMessageGO.GetComponent<WitchChatMessageInfo>().witchSkeletonDataAssets
                .Where(skeleton => skeleton.name.Contains(witchName123)).FirstOrDefault();

            witchChatMessageGO.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.Initialize(true);

            // These are per-witch horizontal offsets for the skeleton; any other name keeps the
            // prefab's position.
            if (witchName123 == "lunar_witch")
            {
                witchChatMessageGO.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-30f, 0);
            }

            if (witchName123 == "good_witch")
            {
                witchChatMessageGO.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-60f, 0);
            }

            if (witchName123 == "bookworm_witch")
            {
                witchChatMessageGO.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-70f, 0);
            }

            if (witchName123 == "shaman")
            {
                witchChatMessageGO.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-57.5f, 0);
            }

            if (witchName123 == "mystic")
            {
                witchChatMessageGO.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-40f, 0);
            }

            if (witchName123 == "timekeeper")
            {
                witchChatMessageGO.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-30f, 0);
            }

            if (witchName123 == "solar_witch")
            {
                witchChatMessageGO.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-75f, 0);
            }

            // "/z" becomes a comma, and the full-width colon, exclamation, question, parenthesis
            // and semicolon marks become their ASCII forms.
            witchChatMessageGO.GetComponent<WitchChatMessageInfo>().witchMessageText.text = ((string)wm).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
            witchChatMessageGO.GetComponent<WitchChatMessageInfo>().goodResponseText.text = ((string)goodResponse).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
            witchChatMessageGO.GetComponent<WitchChatMessageInfo>().neutralResponseText.text = ((string)neutralResponse).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
            witchChatMessageGO.GetComponent<WitchChatMessageInfo>().badResponseText.text = ((string)badResponse).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");

            // Hides the parent that holds this button, so the menu closes after a chat starts.
            transform.parent.gameObject.SetActive(false);
        }
    }
}
