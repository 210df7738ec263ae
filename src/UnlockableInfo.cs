/*
 * Fills an unlockable's UI tile from its data and sets its tooltip and lock state. Start calls
 * FillUnlockableInfo, which copies the plain fields and reads the localized name and description
 * by reflection. It then builds the ReactToPointer tooltip and finally checks the coven witch and
 * unlockable unlock lists.
 */
using Steamworks;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;

public class UnlockableInfo : MonoBehaviour
{
    public Unlockable unlockable;

    // Unlockable Stuff
    public int id;
    public string unlockableName;
    public string unlockableDescription;
    public string localizedUnlockableName;
    public string localizedUnlockableDescription;
    public Image unlockableImage;
    public Sprite unlockableImageDisabled;
    
    void Start()
    {
        FillUnlockableInfo();
    }

    public void FillUnlockableInfo()
    {
        id = unlockable.Id;
        unlockableName = unlockable.Name;
        unlockableDescription = unlockable.Description;
        unlockableImage.sprite = unlockable.Image;
        // The field names are "Name" and "Description" plus the current language suffix.
        localizedUnlockableName = (string)unlockable.GetType().GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(unlockable);
        localizedUnlockableDescription = (string)unlockable.GetType().GetField("Description" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(unlockable);

        // The tooltip is the name in white, a line break, then the description. Each part has "/z"
        // turned into commas and full-width punctuation turned into ASCII.
        GetComponent<ReactToPointer>().TooltipMessage = "<color=white>" + localizedUnlockableName.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") +
                                                        "</color><br>" + localizedUnlockableDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        if (SteamManager.Initialized)
        {
            if (Steamworks.SteamUtils.IsSteamRunningOnSteamDeck())
            {
                GetComponent<ReactToPointer>().TooltipMessage = GetComponent<ReactToPointer>().TooltipMessage.Replace("Click", "Press").Replace("click", "press");
            }
        }
        // The witch id is the first four digits of id; for example, 10012 gives 1001, so id needs
        // at least four digits. If either the witch or the unlockable is locked, the tile shows
        // the disabled sprite.
        if (!GameManager.Instance.unlockedWitchesAtCoven.Contains(int.Parse(id.ToString().Substring(0, 4))) || !UnlockablesManager.Instance.unlockedUnlockables.Contains(id))
        {
            unlockableImage.sprite = unlockableImageDisabled;
        }

        // A locked witch hides both name and description, replacing all tooltip text set above.
        if (!GameManager.Instance.unlockedWitchesAtCoven.Contains(int.Parse(id.ToString().Substring(0, 4))))
        {
            GetComponent<ReactToPointer>().TooltipMessage = "<color=white>???</color><br>???";
        }
    }
}
