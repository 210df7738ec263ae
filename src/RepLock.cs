/*
 * Sets this object's tooltip to the localized "Gain more Reputation to unlock this slot" text
 * once, in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using TwoPm.TooltipDemo;

public class RepLock : MonoBehaviour
{
    private UITextWithVariable uiTextGainMoreRep;

    [HideInInspector] public string localizedTextGainMoreRep;
    
    private void Start()
    {
        uiTextGainMoreRep = GameManager.Instance.uiTexts.GetUITextWithVariableByText("Gain more Reputation to unlock this slot");
        // Reflection reads the field named "Text" plus the current language suffix, so
        // UITextWithVariable needs such a field for every language index in use.
        localizedTextGainMoreRep = (string)uiTextGainMoreRep.GetType().GetField("Text" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(uiTextGainMoreRep);

        GetComponent<ReactToPointer>().TooltipMessage = localizedTextGainMoreRep.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
    }
}
