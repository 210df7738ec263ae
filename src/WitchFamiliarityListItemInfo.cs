/*
 * Fills one entry of the witch familiarity list: portrait, tilt, unlockable slots, a localized
 * tooltip and a progress bar of level out of 12. Witches that are unavailable in the demo or not
 * yet unlocked at the coven show a locked portrait and no tooltip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WitchFamiliarityListItemInfo : MonoBehaviour
{
    public Witch witch;
    public Image witchImage;
    public Image completionProgress;
    public string localizedName;
    public string localizedDescription;
    public List<GameObject> unlockables = new List<GameObject>();

    private void Start()
    {
        FillFamiliarityListItemInfo();
    }

    public void FillFamiliarityListItemInfo()
    {
        witchImage.sprite = witch.PortraitImage;

        // Neighbouring entries tilt opposite ways: even sibling indexes get +5°, odd ones -5°.
        if(transform.GetSiblingIndex() % 2 == 0){
            witchImage.transform.rotation = Quaternion.Euler(0, 0, 5);
        }
        else{
            witchImage.transform.rotation = Quaternion.Euler(0, 0, -5);
        }

        for (int i = 0; i < unlockables.Count; i++)
        {
            // Unlockable ids are the witch Id, a "0", then the slot number: Id 1004 with i = 0
            // gives 100401, the same scheme WitchInfo.CheckForUnlocks uses.
            Unlockable unlockable = UnlockablesManager.Instance.unlockables.GetUnlockableById(int.Parse(witch.Id.ToString() + "0" + (i + 1).ToString()));
            unlockables[i].GetComponent<UnlockableInfo>().unlockable = unlockable;
        }

        // Reads the field "Name" plus the language suffix by reflection; if the Witch type has no
        // such field, GetField returns null and GetValue throws.
        localizedName = (string)witch.GetType().GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(witch);
        // "/z" becomes a comma and full-width punctuation is turned into its ASCII form.
        localizedDescription = ((string)witch.GetType().GetField("Description" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(witch)).Replace("/z", ",")
                                                                   .Replace("：", ":")
                                                                   .Replace("！", "!")
                                                                   .Replace("？", "?")
                                                                   .Replace("（", "(")
                                                                   .Replace("）", ")")
                                                                   .Replace("；", ";");
        
        
        witchImage.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = "<color=white>" + localizedName + "</color> <sprite name=Wand><br>" 
                                                            + localizedDescription + "<br>"
                                                            + GameManager.Instance.witchFamiliarityLevels[witch.Id] + "/12 <sprite name=Familiarity>";
    
        // Runs after the tooltip is built so that locked witches have it cleared; the progress bar
        // is still filled below.
        if(((DemoManager.instance.IsDemo() && !witch.AvailableInDemo) || !GameManager.Instance.unlockedWitchesAtCoven.Contains(witch.Id))){
            witchImage.sprite = witch.PortraitImageLocked;
            witchImage.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = string.Empty;
        }

        TrackProgress();
    }
    
    private void TrackProgress(){
        // Level 6 gives 6 / 12 = 0.5; the next line caps anything above 12 at a full bar.
        completionProgress.fillAmount = GameManager.Instance.witchFamiliarityLevels[witch.Id] / 12.0f;
        completionProgress.fillAmount = completionProgress.fillAmount >= 1 ? 1 : completionProgress.fillAmount;
    }
}
