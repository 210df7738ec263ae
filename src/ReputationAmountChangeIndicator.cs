/*
 * Writes a localized expired-order message into this object's text in Start, with "$" replaced by
 * reputationLost.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ReputationAmountChangeIndicator : MonoBehaviour
{
    private UITextWithVariable uiReputationLostX;
    [HideInInspector] public string localizedReputationLostX;
    
    public int reputationLost;

    private void Start()
    {
        uiReputationLostX = GameManager.Instance.uiTexts.GetUITextWithVariableByText("Order Expired: $ Reputation");
        localizedReputationLostX = (string)uiReputationLostX.GetType().GetField("Text" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(uiReputationLostX);

        // reputationLost must be set before Start runs, for example right after Instantiate; with
        // a value of 3, "$" becomes "3". Full-width punctuation is swapped for ASCII and "/z" for
        // a comma.
        GetComponent<TMP_Text>().text = localizedReputationLostX.Replace("$", reputationLost.ToString()).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
    }
}
