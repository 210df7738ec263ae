/*
 * Fills one quest entry from a Quest record and the shared game state, and pays out its reward.
 * FillQuestInfo copies the record's fields, reads the name and description for the current
 * language by reflection and picks a reward icon. It then calls TrackProgress, which sets the
 * progress bar and appends a count such as "(12/50)" to the description, chosen by quest id. The
 * bar's fill decides whether the claim button shows. GrantReward adds the reward to GameManager's
 * totals and records the id in completedQuests, which FillQuestInfo reads to show the completed
 * look.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestInfo : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before Start runs; FillQuestInfo reads every value from it and throws on
    /// null.
    /// </summary>
    public Quest quest;
    /// <summary>
    /// Copied from quest.Id; TrackProgress picks its counter by this value, and completedQuests is
    /// keyed on it.
    /// </summary>
    public int id;
    public string questName;
    public string questDescription;
    /// <summary>
    /// Compared against the exact strings "Gold", "Reputation" and "Gift"; any other value keeps
    /// the prefab's reward sprite and grants nothing in GrantReward.
    /// </summary>
    public string questRewardType;
    public int questRewardAmount;
    public string localizedQuestName;
    public string localizedQuestDescription;
    public Image questImage;
    public TMP_Text questNameText;
    public TMP_Text questDescriptionText;
    public Image questRewardImage;
    public TMP_Text questRewardAmountText;
    /// <summary>
    /// Indexed by reward type: 0 for Gold, 1 for Reputation, 2 for Gift. It therefore needs at
    /// least three sprites in that order.
    /// </summary>
    public List<Sprite> questRewardImages;
    /// <summary>
    /// Its fillAmount holds the progress fraction written by TrackProgress, and FillQuestInfo reads
    /// it back to decide whether the quest can be claimed.
    /// </summary>
    public Image completionProgress;
    public GameObject claimButton;
    public GameObject questCompletedOverlay;

    /// <summary>
    /// Runs once, when the entry is first enabled, after the code that instantiated it has set
    /// quest.
    /// </summary>
    private void Start()
    {
        FillQuestInfo();
    }

    /// <summary>
    /// Can be called again to refresh the entry. The description text is reassigned below before
    /// TrackProgress appends its count, so each call adds the suffix once instead of piling it up.
    /// </summary>
    public void FillQuestInfo()
    {
        id = quest.Id;
        questName = quest.Name;
        questImage.sprite = quest.Image;
        questDescription = quest.Description;
        questRewardType = quest.RewardType;
        questRewardAmount = quest.RewardAmount;

        // Reflection looks up a public field named "Name" or "Description" plus the language
        // suffix on the Quest object; a missing field makes GetField return null and GetValue
        // throw.
        localizedQuestName = (string)quest.GetType().GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(quest);
        localizedQuestDescription = (string)quest.GetType().GetField("Description" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(quest);

        // Turns full-width colon, exclamation mark, question mark, parentheses and semicolon into
        // ASCII, and the sequence "/z" into a comma; for example, "Brew！/z now" becomes "Brew!,
        // now".
        questNameText.text = localizedQuestName.Replace("/z", (",")).Replace("：", (":")).Replace("！", ("!")).Replace("？", ("?")).Replace("（", ("(")).Replace("）", (")")).Replace("；", (";"));
        questDescriptionText.text = localizedQuestDescription.Replace("/z", (",")).Replace("：", (":")).Replace("！", ("!")).Replace("？", ("?")).Replace("（", ("(")).Replace("）", (")")).Replace("；", (";"));

        // The reward icon follows the reward type, but an already completed quest overrides it a
        // few steps later.
        if (questRewardType == "Gold")
        {
            questRewardImage.sprite = questRewardImages[0];
        }
        else if (questRewardType == "Reputation")
        {
            questRewardImage.sprite = questRewardImages[1];
        }
        else if (questRewardType == "Gift")
        {
            questRewardImage.sprite = questRewardImages[2];
        }
        questRewardAmountText.text = questRewardAmount.ToString();

        // A quest already in completedQuests shows the completed sprite instead of its reward, and
        // its amount is hidden.
        if (GameManager.Instance.completedQuests.Contains(id))
        {
            questRewardImage.sprite = GameManager.Instance.completedQuestSprite;
            questRewardAmountText.gameObject.SetActive(false);
        }

        // Must run before the claim check below, because that check reads the fillAmount
        // TrackProgress writes.
        TrackProgress();

        // The claim button shows only when progress is full and the reward has not been taken. For
        // example, 50 of 50 orders on an unclaimed quest 1101 shows it, while a claimed quest
        // hides it even at full progress.
        if (completionProgress.fillAmount >= 1f && !GameManager.Instance.completedQuests.Contains(id))
        {
            claimButton.SetActive(true);
        }
        else
        {
            claimButton.SetActive(false);
        }

        // The overlay is only switched on here, never off, so an unclaimed entry keeps whatever
        // state the prefab starts with.
        if (GameManager.Instance.completedQuests.Contains(id))
        {
            questCompletedOverlay.SetActive(true);
        }
    }

    /// <summary>
    /// Maps each quest id from 1101 to 1150 to one GameManager counter or flag and its target.
    /// Counters are divided by a float literal, so the result is a real fraction: 12 orders
    /// delivered on quest 1101 gives 12 / 50f = 0.24 and appends " (12/50)". Flags count as 0 or 1
    /// against a target of 1. Any other id changes neither the bar nor the text.
    /// </summary>
    void TrackProgress()
    {
        if (id == 1101)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfOrdersDelivered / 50f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfOrdersDelivered.ToString() + "/50)";
        }
        else if (id == 1102)
        {
            // Quests 1102 and 1103 use GameManager.day directly as their progress value.
            completionProgress.fillAmount = GameManager.Instance.day / 7f;
            questDescriptionText.text += " (" + GameManager.Instance.day.ToString() + "/7)";
        }
        else if (id == 1103)
        {
            completionProgress.fillAmount = GameManager.Instance.day / 30f;
            questDescriptionText.text += " (" + GameManager.Instance.day.ToString() + "/30)";
        }
        else if (id == 1104)
        {
            // Flag quests read "(0/1)" or "(1/1)" and fill the bar either empty or full.
            completionProgress.fillAmount = GameManager.Instance.didGiveGiftToWitch ? 1 : 0;
            questDescriptionText.text += " (" + (GameManager.Instance.didGiveGiftToWitch ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1105)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfSanctuaryUpgradesUnlocked / 27f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfSanctuaryUpgradesUnlocked.ToString() + "/27)";
        }
        else if (id == 1106)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfShopUpgradesUnlocked / 28f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfShopUpgradesUnlocked.ToString() + "/28)";
        }
        else if (id == 1107)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfWandOrdersTakenFromCoven / 10f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfWandOrdersTakenFromCoven.ToString() + "/10)";
        }
        else if (id == 1108)
        {
            // Quests 1108 and 1136 share the coin counter with different targets: 2500 coins gives
            // 2.5 here, capped to 1 at the end, and 0.25 on quest 1136.
            completionProgress.fillAmount = GameManager.Instance.numOfCoinsGainedFromCustomers / 1000f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfCoinsGainedFromCustomers.ToString() + "/1000)";
        }
        else if (id == 1109)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfThievesHexed / 50f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfThievesHexed.ToString() + "/50)";
        }
        else if (id == 1110)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfFamiliarsFed / 50f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfFamiliarsFed.ToString() + "/50)";
        }
        else if (id == 1111)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfFortunesTold / 50f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfFortunesTold.ToString() + "/50)";
        }
        else if (id == 1112)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfStainsCleaned / 50f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfStainsCleaned.ToString() + "/50)";
        }
        else if (id == 1113)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfSheepsWokenUp / 50f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfSheepsWokenUp.ToString() + "/50)";
        }
        else if (id == 1114)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfSlimeCatsRescued / 50f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfSlimeCatsRescued.ToString() + "/50)";
        }
        else if (id == 1115)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfPlantsGrown / 100f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfPlantsGrown.ToString() + "/100)";
        }
        else if (id == 1116)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfOdditiesFoundInTheLake / 30f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfOdditiesFoundInTheLake.ToString() + "/30)";
        }
        else if (id == 1117)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfCrystalsMined / 50f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfCrystalsMined.ToString() + "/50)";
        }
        else if (id == 1118)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfPotionsBrewed / 50f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfPotionsBrewed.ToString() + "/50)";
        }
        else if (id == 1119)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfPerfectLovePotionsBrewed / 5f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfPerfectLovePotionsBrewed.ToString() + "/5)";
        }
        else if (id == 1120)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfPerfectLuckPotionsBrewed / 5f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfPerfectLuckPotionsBrewed.ToString() + "/5)";
        }
        else if (id == 1121)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfPerfectHealthPotionsBrewed / 5f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfPerfectHealthPotionsBrewed.ToString() + "/5)";
        }
        else if (id == 1122)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfPerfectPotionsBrewed / 100f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfPerfectPotionsBrewed.ToString() + "/100)";
        }
        else if (id == 1123)
        {
            // In the demo the target counts only the "Potion" recipes flagged IncludedInDemo,
            // while the numerator still counts every unlocked potion. Outside the demo, every
            // "Potion" recipe counts toward the target.
            if (DemoManager.instance.IsDemo())
            {
                // Both operands are cast to float, so 3 unlocked of 12 gives 0.25 rather than an
                // integer 0.
                completionProgress.fillAmount = (float)GameManager.Instance.unlockedPotions.Count / (float)GameManager.Instance.recipes.GetRecipesByType("Potion").Where(x => x.IncludedInDemo).Count();
                questDescriptionText.text += " (" + GameManager.Instance.unlockedPotions.Count.ToString() + "/" + GameManager.Instance.recipes.GetRecipesByType("Potion").Where(x => x.IncludedInDemo).Count().ToString() + ")";
            }
            else
            {
                completionProgress.fillAmount = (float)GameManager.Instance.unlockedPotions.Count / (float)GameManager.Instance.recipes.GetRecipesByType("Potion").Count();
                questDescriptionText.text += " (" + GameManager.Instance.unlockedPotions.Count.ToString() + "/" + GameManager.Instance.recipes.GetRecipesByType("Potion").Count() + ")";
            }

        }
        else if (id == 1124)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfWandsCrafted / 50f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfWandsCrafted.ToString() + "/50)";
        }
        else if (id == 1125)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfCustomerItemsEnchanted / 30f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfCustomerItemsEnchanted.ToString() + "/30)";
        }
        else if (id == 1126)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfPoisonedItemsCleaned / 30f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfPoisonedItemsCleaned.ToString() + "/30)";
        }
        else if (id == 1127)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfDangerousExperimentsBrewed / 5f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfDangerousExperimentsBrewed.ToString() + "/5)";
        }
        else if (id == 1128)
        {
            completionProgress.fillAmount = GameManager.Instance.didGiveDangerousExperimentToPaladin ? 1 : 0;
            questDescriptionText.text += " (" + (GameManager.Instance.didGiveDangerousExperimentToPaladin ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1129)
        {
            completionProgress.fillAmount = GameManager.Instance.didEnterTheCoven ? 1 : 0;
            questDescriptionText.text += " (" + (GameManager.Instance.didEnterTheCoven ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1130)
        {
            // Each of the two meetings adds one, so meeting only the king or only the queen gives
            // 1 / 2f = 0.5 and "(1/2)".
            int kingQueen = 0;
            if (GameManager.Instance.didMeetTheKing)
            {
                kingQueen += 1;
            }
            if (GameManager.Instance.didMeetTheQueen)
            {
                kingQueen += 1;
            }
            completionProgress.fillAmount = kingQueen / 2f;
            questDescriptionText.text += " (" + kingQueen.ToString() + "/2)";
        }
        else if (id == 1131)
        {
            completionProgress.fillAmount = GameManager.Instance.didBuildStatueOfTheGoddess ? 1 : 0;
            questDescriptionText.text += " (" + (GameManager.Instance.didBuildStatueOfTheGoddess ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1132)
        {
            completionProgress.fillAmount = GameManager.Instance.didBeatDarkSpirit ? 1 : 0;
            questDescriptionText.text += " (" + (GameManager.Instance.didBeatDarkSpirit ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1133)
        {
            completionProgress.fillAmount = GameManager.Instance.didGetGiftFromWitch ? 1 : 0;
            questDescriptionText.text += " (" + (GameManager.Instance.didGetGiftFromWitch ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1134)
        {
            completionProgress.fillAmount = GameManager.Instance.didGivePotionToJunkie ? 1 : 0;
            questDescriptionText.text += " (" + (GameManager.Instance.didGivePotionToJunkie ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1135)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfTimesFamiliarPet / 100f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfTimesFamiliarPet.ToString() + "/100)";
        }
        else if (id == 1136)
        {
            completionProgress.fillAmount = GameManager.Instance.numOfCoinsGainedFromCustomers / 10000f;
            questDescriptionText.text += " (" + GameManager.Instance.numOfCoinsGainedFromCustomers.ToString() + "/10000)";
        }
        else if (id == 1137)
        {
            completionProgress.fillAmount = (GameManager.Instance.didMaximizeRelationWithGoodWitch ? 1 : 0);
            questDescriptionText.text += " (" + (GameManager.Instance.didMaximizeRelationWithGoodWitch ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1138)
        {
            completionProgress.fillAmount = (GameManager.Instance.didMaximizeRelationWithBadWitch ? 1 : 0);
            questDescriptionText.text += " (" + (GameManager.Instance.didMaximizeRelationWithBadWitch ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1139)
        {
            completionProgress.fillAmount = (GameManager.Instance.didMaximizeRelationWithWildWitch ? 1 : 0);
            questDescriptionText.text += " (" + (GameManager.Instance.didMaximizeRelationWithWildWitch ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1140)
        {
            completionProgress.fillAmount = (GameManager.Instance.didMaximizeRelationWithShaman ? 1 : 0);
            questDescriptionText.text += " (" + (GameManager.Instance.didMaximizeRelationWithShaman ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1141)
        {
            completionProgress.fillAmount = (GameManager.Instance.didMaximizeRelationWithMystic ? 1 : 0);
            questDescriptionText.text += " (" + (GameManager.Instance.didMaximizeRelationWithMystic ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1142)
        {
            completionProgress.fillAmount = (GameManager.Instance.didMaximizeRelationWithLunarWitch ? 1 : 0);
            questDescriptionText.text += " (" + (GameManager.Instance.didMaximizeRelationWithLunarWitch ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1143)
        {
            completionProgress.fillAmount = (GameManager.Instance.didMaximizeRelationWithSolarWitch ? 1 : 0);
            questDescriptionText.text += " (" + (GameManager.Instance.didMaximizeRelationWithSolarWitch ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1144)
        {
            completionProgress.fillAmount = (GameManager.Instance.didMaximizeRelationWithBrewmistress ? 1 : 0);
            questDescriptionText.text += " (" + (GameManager.Instance.didMaximizeRelationWithBrewmistress ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1145)
        {
            completionProgress.fillAmount = (GameManager.Instance.didMaximizeRelationWithRitualist ? 1 : 0);
            questDescriptionText.text += " (" + (GameManager.Instance.didMaximizeRelationWithRitualist ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1146)
        {
            completionProgress.fillAmount = (GameManager.Instance.didMaximizeRelationWithTimekeeper ? 1 : 0);
            questDescriptionText.text += " (" + (GameManager.Instance.didMaximizeRelationWithTimekeeper ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1147)
        {
            completionProgress.fillAmount = (GameManager.Instance.didMaximizeRelationWithBookwormWitch ? 1 : 0);
            questDescriptionText.text += " (" + (GameManager.Instance.didMaximizeRelationWithBookwormWitch ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1148)
        {
            completionProgress.fillAmount = (GameManager.Instance.didGiveDangerousExperimentToPotionJunkie ? 1 : 0);
            questDescriptionText.text += " (" + (GameManager.Instance.didGiveDangerousExperimentToPotionJunkie ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1149)
        {
            completionProgress.fillAmount = (GameManager.Instance.didShowSupremeWitchEnding ? 1 : 0);
            questDescriptionText.text += " (" + (GameManager.Instance.didShowSupremeWitchEnding ? 1 : 0).ToString() + "/1)";
        }
        else if (id == 1150)
        {
            completionProgress.fillAmount = (GameManager.Instance.didShowAllWitchesMaxRelationEnding ? 1 : 0);
            questDescriptionText.text += " (" + (GameManager.Instance.didShowAllWitchesMaxRelationEnding ? 1 : 0).ToString() + "/1)";
        }

        // Caps the bar at 1 but leaves the appended text as it is: 75 orders on quest 1101
        // computes 1.5, the bar stores 1, and the text still reads "(75/50)".
        completionProgress.fillAmount = completionProgress.fillAmount >= 1f ? 1f : completionProgress.fillAmount;
    }

    /// <summary>
    /// Pays out the reward and switches the entry to its completed look in place, without calling
    /// FillQuestInfo. Each Update...Text call is passed the reward amount, not the new total.
    /// </summary>
    public void GrantReward()
    {
        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("ClaimReward").GetComponent<AudioSource>());

        if (questRewardType == "Gold")
        {
            GameManager.Instance.goldAmount += questRewardAmount;
            GameManager.Instance.UpdateGoldAmountText(questRewardAmount);
        }
        else if (questRewardType == "Reputation")
        {
            GameManager.Instance.reputationAmount += questRewardAmount;
            GameManager.Instance.UpdateReputationAmountText(questRewardAmount);
        }
        else if (questRewardType == "Gift")
        {
            GameManager.Instance.giftAmount += questRewardAmount;
            GameManager.Instance.UpdateGiftAmountText(questRewardAmount);
            // Gift rewards make the Button on every active GiftButton interactable;
            // FindObjectsOfType returns only active objects.
            foreach (GiftButton giftButton in FindObjectsOfType<GiftButton>())
            {
                giftButton.GetComponent<Button>().interactable = true;
            }
        }

        questRewardImage.sprite = GameManager.Instance.completedQuestSprite;
        questRewardAmountText.gameObject.SetActive(false);

        claimButton.SetActive(false);

        // Later FillQuestInfo calls rely on this id to keep the claim button hidden and to show
        // the overlay.
        GameManager.Instance.completedQuests.Add(id);

        questCompletedOverlay.SetActive(true);
        // The overlay starts transparent and fades to 0.75 over 0.25 seconds, so the entry stays
        // partly visible beneath it.
        questCompletedOverlay.GetComponent<CanvasGroup>().alpha = 0f;
        LeanTween.alphaCanvas(questCompletedOverlay.GetComponent<CanvasGroup>(), 0.75f, 0.25f);
    }
}
