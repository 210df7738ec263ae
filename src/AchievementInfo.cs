/*
 * Fills one achievement entry from its Achievement data at start. It copies the id, name, image
 * and description, then shows name and description text in the current language, chosen by
 * reflection.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using System;
using TMPro;

public class AchievementInfo : MonoBehaviour
{
    public Achievement achievement;
    public int id;
    public string achievementName;
    public Image achievementImage;
    public string description;
    public TMP_Text achievementNameText;
    public TMP_Text achievementDescriptionText;

    public string localizedAchievementName;
    public string localizedAchievementDescription;

    // Start is called before the first frame update
    void Start()
    {
        FillAchievementInfo();
    }

    public void FillAchievementInfo()
    {
        // The plain fields keep the base values, while the two texts show the localized ones.
        id = achievement.Id;
        achievementName = achievement.Name;
        achievementImage.sprite = achievement.Image;
        description = achievement.Description;

        // Reflection reads the string field named Name or Description plus the suffix for the
        // current language index. If no such field exists, GetField returns null and the GetValue
        // call throws.
        localizedAchievementName = (string)achievement.GetType().GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(achievement);
        localizedAchievementDescription = (string)achievement.GetType().GetField("Description" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(achievement);

        //Removing dameno chars for commas and colons
        achievementNameText.text = localizedAchievementName.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        // Both texts get the same mapping: the /z marker becomes a comma, and full-width colon,
        // exclamation, question mark, parentheses and semicolon become their ASCII forms.
        achievementDescriptionText.text = localizedAchievementDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
    }
}
