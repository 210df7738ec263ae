/*
 * A gift button on a witch card in the coven. It starts disabled when no gifts are left. GiveGift
 * works once per witch: it spends a gift, raises familiarity by 3 on the witch and on the total,
 * and records the slot and "Gift" interaction on CovenManager. It then shows a fading-in chat
 * popup with the witch's localized "TakeGift" line, a smile animation and a random gift sound. The
 * code expects WitchInfo and the witch Image on the grandparent and the witch slot one level above
 * that.
 */
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class GiftButton : MonoBehaviour
{
    private void Start()
    {
        // Runs only at Start; when the count reaches zero later, GiveGift disables the buttons
        // itself.
        if (GameManager.Instance.giftAmount == 0)
        {
            gameObject.GetComponent<Button>().interactable = false;
        }
    }

    public void GiveGift()
    {
        // alreadyInteracted blocks a second gift to the same witch even while gifts remain.
        if (!transform.parent.parent.GetComponent<WitchInfo>().alreadyInteracted && GameManager.Instance.giftAmount > 0)
        {
            transform.parent.parent.GetComponent<WitchInfo>().alreadyInteracted = true;
            // The slot is the witch card's parent, stored with the interaction type so
            // CovenManager can tell which witch got which interaction.
            GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot = transform.parent.parent.parent;
            GameObject.Find("Coven").GetComponent<CovenManager>().selectedInteraction = "Gift";
            
            transform.parent.parent.GetComponent<WitchInfo>().IncreaseFamiliarityLevel(3);
            GameManager.Instance.IncreaseTotalFamiliarityLevel(3);
            GameManager.Instance.giftAmount--;
            GameManager.Instance.UpdateGiftAmountText(-1);
            GameManager.Instance.didGiveGiftToWitch = true;
            
            SteamAchievementManager.Instance.Achieve("Achievement4");
            
            // After the decrement, a count of zero disables every GiftButton in the scene; any
            // other count leaves all of them as they are.
            foreach (GiftButton button in FindObjectsOfType<GiftButton>())
            {
                if (GameManager.Instance.giftAmount == 0)
                {
                    button.GetComponent<Button>().interactable = false;
                }
            }
            
            // Picks the first line for this witch's id whose MessageType is "TakeGift".
            WitchLine witchLine = GameManager.Instance.witchLines.witchLines.Where(line =>
                    line.WitchId == transform.parent.parent.GetComponent<WitchInfo>().id && line.MessageType == "TakeGift")
                .FirstOrDefault();

            // The localized text is read by reflection from a field named "Message" plus the
            // language suffix for the current language index.
            string message =
                (string)witchLine.GetType()
                    .GetField("Message" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex))
                    .GetValue(witchLine);

            GameObject witchChatMessageInfoInstance = Instantiate(GameManager.Instance.witchChatMessageInfoPrefab, GameObject.Find("Coven").transform);
            witchChatMessageInfoInstance.GetComponent<CanvasGroup>().alpha = 0;
            // The sound plays only after the popup finishes its 0.25 s fade-in.
            LeanTween.alphaCanvas(witchChatMessageInfoInstance.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
            {
                // Sounds are matched by the witch name lowercased with spaces removed, so "A B"
                // matches sound names containing "ab"; the integer Random.Range excludes its upper
                // bound, so the index stays inside the list.
                string witchSoundName = transform.parent.parent.GetComponent<WitchInfo>().name.ToLower().Replace(" ", "");
                List<AudioSource> giftSounds = GameManager.Instance.witchGiftSounds.Where(sound => sound.name.Contains(witchSoundName)).ToList();
        
                GameAudioManager.instance.Play(giftSounds[Random.Range(0, giftSounds.Count)]);
            });

            witchChatMessageInfoInstance.GetComponent<WitchChatMessageInfo>().witchNameText.text = transform.parent.parent
                .GetComponent<WitchInfo>().localizedName;

            // The witch sprite name, lowercased and without "_sitting", picks the Spine skeleton
            // by substring and below selects a per-witch x offset; other names keep the default
            // position.
            string witchName = transform.parent.parent.GetComponent<Image>().sprite.name.ToLower().Replace("_sitting", "");
            witchChatMessageInfoInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.skeletonDataAsset 
                = witchChatMessageInfoInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonDataAssets.Where(skeleton => skeleton.name.Contains(witchName)).FirstOrDefault();
            // Initialize(true) rebuilds the graphic so the skeleton just assigned is the one that
            // gets displayed.
            witchChatMessageInfoInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.Initialize(true);

            if (witchName == "lunar_witch")
            {
                witchChatMessageInfoInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-30f, 0);
            }
            if (witchName == "good_witch")
            {
                witchChatMessageInfoInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-60f, 0);
            }
            if (witchName == "bookworm_witch")
            {
                witchChatMessageInfoInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-70f, 0);
            }
            if (witchName == "shaman")
            {
                witchChatMessageInfoInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-57.5f, 0);
            }
            if (witchName == "mystic")
            {
                witchChatMessageInfoInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-40, 0);
            }
            if (witchName == "timekeeper")
            {
                witchChatMessageInfoInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-30f, 0);
            }
            if (witchName == "solar_witch")
            {
                witchChatMessageInfoInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-75f, 0);
            }
            
            // "smile" plays once on track 0, then "animation" is queued to loop right after it.
            witchChatMessageInfoInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.AnimationState.SetAnimation(0, "smile", false);
            witchChatMessageInfoInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.AnimationState.AddAnimation(0, "animation", true, 0);
            
            // Turns "/z" into commas and full-width punctuation into ASCII before showing the
            // line.
            witchChatMessageInfoInstance.GetComponent<WitchChatMessageInfo>().witchMessageText.text 
                = message.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(")
                    .Replace("）", ")").Replace("；", ";");

            // Hides the parent that holds this button, so the card's interaction options close
            // after a gift.
            transform.parent.gameObject.SetActive(false);
        }
    }
}
