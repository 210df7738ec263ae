/*
 * Grants once-per-day rewards when the well is clicked, depending on which well upgrades are
 * active. A click hides the AlertWell prompt if present. Outside build mode, and only if neither
 * the local flag nor GameManager.wellLastInteractedDay shows a claim today, it adds reputation,
 * gold or both with floating indicators. It then records the day and plays a sound. Disabling the
 * well turns off its upgrade effect through the parent's SanctuaryUpgradePlacer.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class Well : MonoBehaviour, IPointerClickHandler
{
    public bool didGrantRewardsToday;

    /// <summary>
    /// Re-enabling clears the local flag, but the day stored in GameManager still blocks a second
    /// claim on the same day.
    /// </summary>
    void OnEnable()
    {
        didGrantRewardsToday = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        GameObject alertWell = GameObject.Find("AlertWell");
        if (alertWell != null)
        {
            LeanTween.alphaCanvas(alertWell.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
            {
                alertWell.SetActive(false);
            });
        }
       
        if (!didGrantRewardsToday && !GameManager.Instance.isBuildModeOn && GameManager.Instance.wellLastInteractedDay != GameManager.Instance.day)
        {
            if (GameManager.Instance.isWhisperingWellUpgradeUsed && !didGrantRewardsToday)
            {
                GameManager.Instance.reputationAmount += 5;
                GameManager.Instance.UpdateReputationAmountText();
                // The indicator is a child of the well, rises to local y 3, then fades and
                // destroys itself.
                GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, transform);
                repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ 5";
                repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255);
                LeanTween.moveLocalY(repChangeIndicatorInstance, 3, 0.5f).setOnComplete(() =>
                {
                    repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                });
            }

            if (GameManager.Instance.isWishingWellUpgradeUsed && !didGrantRewardsToday)
            {
                GameManager.Instance.goldAmount += 15;
                GameManager.Instance.UpdateGoldAmountText();
                GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.goldChangeIndicatorInPlacePrefab, transform);
                repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ 15";
                repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255);
                LeanTween.moveLocalY(repChangeIndicatorInstance, 3, 0.5f).setOnComplete(() =>
                {
                    repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                });
            }

            // Recorded after both upgrades are checked, so one click grants each active upgrade
            // once.
            GameManager.Instance.wellLastInteractedDay = GameManager.Instance.day;
            didGrantRewardsToday = true;

            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Well").GetComponent<AudioSource>());
        }
    }

    private void OnDisable()
    {
        // Requires the parent to carry a SanctuaryUpgradePlacer.
        transform.parent.GetComponent<SanctuaryUpgradePlacer>().DisableUpgradeEffect();
    }
}
