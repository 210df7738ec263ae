/*
 * Refreshes the day, ritual, gold, reputation and gift displays through the game manager every
 * time this object is enabled.
 */
using UnityEngine;
using TMPro;

public class DayInfo : MonoBehaviour
{
    private void OnEnable()
    {
        GameManager.Instance.UpdateDayInfoText();
        GameManager.Instance.UpdateActiveRitualInfo();
        GameManager.Instance.UpdateGoldAmountText();
        GameManager.Instance.UpdateReputationAmountText();
        GameManager.Instance.UpdateGiftAmountText();
    }
}
