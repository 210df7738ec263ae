/*
 * Handles taking a gift from a seated witch in the coven. The button sits two levels under the
 * witch object, whose WitchInfo allows a single interaction, and the slot above that object is
 * reported to CovenManager. Taking the gift adds one to the gift count, re-enables every
 * GiftButton and records the witch as completed. It then spawns a chat message with the witch's
 * localized gift line, a matching animated portrait and a love sound, and finally hides the
 * button's parent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Spine.Unity;

public class TakeGiftButton : MonoBehaviour
{
    public void TakeGift()
    {
        if (!transform.parent.parent.GetComponent<WitchInfo>().alreadyInteracted)
        {
            // This is set first so a second press on the same witch does nothing.
            transform.parent.parent.GetComponent<WitchInfo>().alreadyInteracted = true;
            GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot = transform.parent.parent.parent;
            GameObject.Find("Coven").GetComponent<CovenManager>().selectedInteraction = "TakeGift";

            GameManager.Instance.giftAmount += 1;
            GameManager.Instance.UpdateGiftAmountText(1);
            foreach (GiftButton giftButton in FindObjectsOfType<GiftButton>())
            {
                giftButton.GetComponent<Button>().interactable = true;
            }
            // The completion list is keyed by witch.Id, while the line lookup below uses
            // WitchInfo.id.
            GameManager.Instance.witchCompletionInfoList[transform.parent.parent.GetComponent<WitchInfo>().witch.Id] = true;
            GameManager.Instance.didGetGiftFromWitch = true;
            SteamAchievementManager.Instance.Achieve("Achievement33");
            WitchLine rightLine = GameManager.Instance.witchLines.witchLines.Where(line => line.WitchId == transform.parent.parent.GetComponent<WitchInfo>().id && line.MessageType == "GiveGift").FirstOrDefault();
            // Uses reflection to read the field Message plus the language suffix, like the other
            // localized lookups.
            string lineContent = (string)rightLine.GetType().GetField("Message" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(rightLine);
            GameObject witchMessageInstance = Instantiate(GameManager.Instance.witchChatMessageInfoPrefab, GameObject.Find("Coven").transform);
            // The message starts transparent so the 0.25 s fade runs from zero; the sound plays
            // when the fade completes.
            witchMessageInstance.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.alphaCanvas(witchMessageInstance.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
            {
                // The object's name is lowercased with spaces removed, so Night Owl becomes
                // nightowl; at least one sound name must contain it for the random pick to work.
                string witchName = transform.parent.parent.GetComponent<WitchInfo>().name.ToLower().Replace(" ", "");
                List<AudioSource> targetSounds = GameManager.Instance.witchLoveSounds.Where(sound => sound.name.Contains(witchName)).ToList();
                GameAudioManager.instance.Play(targetSounds[Random.Range(0, targetSounds.Count)]);
            });
            witchMessageInstance.GetComponent<WitchChatMessageInfo>().witchNameText.text = transform.parent.parent.GetComponent<WitchInfo>().localizedName;
            //get correct witch spine for skeletonGraphic
            //get the witch spine match with the main orderer's witch name
            string witchName2 = transform.parent.parent.GetComponent<Image>().sprite.name.ToLower().Replace("_sitting", "");
            witchMessageInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.skeletonDataAsset = witchMessageInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonDataAssets.Where(skeleton => skeleton.name.Contains(witchName2)).FirstOrDefault();
            // Rebuilds the graphic for the newly assigned skeleton data.
            witchMessageInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.Initialize(true);

            // These are horizontal offsets for each portrait in the message; names not listed keep
            // the prefab's position.
            if (witchName2 == "lunar_witch")
            {
                witchMessageInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-30f, 0f);
            }
            if (witchName2 == "good_witch")
            {
                witchMessageInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-60f, 0f);
            }
            if (witchName2 == "bookworm_witch")
            {
                witchMessageInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-70f, 0f);
            }
            if (witchName2 == "shaman")
            {
                witchMessageInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-57.5f, 0f);
            }
            if (witchName2 == "mystic")
            {
                witchMessageInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-40f, 0f);
            }
            if (witchName2 == "timekeeper")
            {
                witchMessageInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-30f, 0f);
            }
            if (witchName2 == "solar_witch")
            {
                witchMessageInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-75f, 0f);
            }
            // Plays smile once on track 0, then loops animation after it with no extra delay.
            witchMessageInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.AnimationState.SetAnimation(0, "smile", false);
            witchMessageInstance.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.AnimationState.AddAnimation(0, "animation", true, 0);
            // Uses the same punctuation fix as other localized text: full-width marks become ASCII
            // and /z becomes a comma.
            witchMessageInstance.GetComponent<WitchChatMessageInfo>().witchMessageText.text = lineContent.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
            // Hides the gift button's container after the interaction.
            transform.parent.gameObject.SetActive(false);
        }
    }
}
