/*
 * Gives the statue's reward on click and shows floating gain indicators. A click fades out and
 * hides AlertStatue. It then pays reputation and gold by upgrade tier, at most once per game day
 * and once per enable, and never in build mode. Disabling the statue asks the parent's
 * SanctuaryUpgradePlacer to turn the upgrade effect off.
 */
using System.Resources;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

public class Statue : MonoBehaviour, IPointerClickHandler
{
    public bool didGrantRewards;
    private void OnEnable()
    {
        // Clears the per-enable guard; the day check in GameManager still blocks a second reward
        // on the same day.
        didGrantRewards = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        GameObject alertStatue = GameObject.Find("AlertStatue");
        if (alertStatue != null)
        {
            // The alert is deactivated only after its 0.25 s fade finishes.
            LeanTween.alphaCanvas(alertStatue.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
            {
                alertStatue.SetActive(false);
            });
        }
        if (!didGrantRewards && !GameManager.Instance.isBuildModeOn && GameManager.Instance.statueLastInteractedDay != GameManager.Instance.day)
        {
            int goldAmountToAdd = 0;
            int reputationAmountToAdd = 0;

            // The tiers are tested in order and the first active one wins; with none active, both
            // amounts stay 0 and the indicators show + 0.
            if (GameManager.Instance.isStatueoftheAcolyteUpgradeUsed)
            {
                reputationAmountToAdd = 2;
                goldAmountToAdd = 5;
            }
            else if (GameManager.Instance.isStatueoftheOracleUpgradeUsed)
            {
                reputationAmountToAdd = 3;
                goldAmountToAdd = 10;
            }
            else if (GameManager.Instance.isStatueoftheGoddessUpgradeUsed)
            {
                reputationAmountToAdd = 5;
                goldAmountToAdd = 100;
            }
            GameManager.Instance.reputationAmount += reputationAmountToAdd;
            GameManager.Instance.UpdateReputationAmountText();
            GameManager.Instance.goldAmount += goldAmountToAdd;
            GameManager.Instance.UpdateGoldAmountText();
            GameObject goldChangeIndicatorInstance = Instantiate(GameManager.Instance.goldChangeIndicatorInPlacePrefab, GameObject.Find("StatueGoldSpot").transform);
            // Each indicator is sized 100×100, tinted green and raised to local y 3 over 0.5 s,
            // then faded and destroyed.
            goldChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
            goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ " + goldAmountToAdd;
            goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255);
            LeanTween.moveLocalY(goldChangeIndicatorInstance, 3, 0.5f).setOnComplete(() =>
            {
                goldChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });
            GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, GameObject.Find("StatueRepSpot").transform);
            repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
            repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "+ " + reputationAmountToAdd;
            repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color32(158, 255, 176, 255);
            LeanTween.moveLocalY(repChangeIndicatorInstance, 3, 0.5f).setOnComplete(() =>
            {
                repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });

            // Recording the day and setting the guard stop repeat clicks from paying again.
            GameManager.Instance.statueLastInteractedDay = GameManager.Instance.day;
            didGrantRewards = true;
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Statue").GetComponent<AudioSource>());
        }
    }

    private void OnDisable()
    {
        // The parent must carry a SanctuaryUpgradePlacer.
        transform.parent.GetComponent<SanctuaryUpgradePlacer>().DisableUpgradeEffect();
    }
}
