/*
 * Looks up the unlockable with this id and reads its name and description in the current language.
 * Unless a potion is being brewed, it writes both into the tooltip.
 */
using UnityEngine;
using TwoPm.TooltipDemo;

public class StationUnlockableInfo: MonoBehaviour
{
	public Unlockable unlockable;
	public int id;
	public string localizedUnlockableName;
    public string localizedUnlockableDescription;
	private void Start()
	{
        unlockable = UnlockablesManager.Instance.unlockables.GetUnlockableById(id);
        // Uses reflection to read the field named Name plus the language suffix, so each language
        // needs a matching string field.
        localizedUnlockableName = (string)unlockable.GetType().GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(unlockable);
        localizedUnlockableDescription = (string)unlockable.GetType().GetField("Description" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(unlockable);

        if (!GameManager.Instance.isBrewingPotion)
        {
            // Full-width punctuation is turned into ASCII and /z into a comma; the tooltip shows
            // the name in white, then a line break and the description.
            GetComponent<ReactToPointer>().TooltipMessage = "<color=white>" + localizedUnlockableName.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "</color><br>" + localizedUnlockableDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }
	}
}
