/*
 * A customer's patience drops by one each second, but only while no dialogue box is shown and the
 * crystal orb is not on this customer. When patience reaches zero, reputation drops by 2 or 3, a
 * floating indicator shows the loss, and the customer fades out. Start gives each zone a random
 * name, scales patience in Chill mode and shortens the fortune-telling time for orb upgrades.
 * Update drains the fortune-telling timer and its meter after the orb leaves.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FortuneCustomer : MonoBehaviour
{
    public List<GameObject> zones = new List<GameObject>();
    public List<string> zoneNames = new List<string>();
    public List<Color> zoneColors = new List<Color>();
    public float fortuneTellingDuration = 5;
    public float fortuneTellingTimer;
    public bool didCrystalOrbLeave;

    public int leaveDuration;

    void Start()
    {
        if (GameManager.Instance.currentDifficultyMode == "Chill")
        {
            // The cast truncates, so 10 becomes 15 and 7 becomes 10.
            leaveDuration = (int)(leaveDuration * 1.5f);
        }

        // Each chosen name is removed, so no two zones share a name; zoneNames needs at least as
        // many entries as zones or indexing throws.
        foreach (GameObject zone in zones)
        {
            string randomZoneName = zoneNames[Random.Range(0, zoneNames.Count)];
            zone.name = randomZoneName;
            zoneNames.Remove(randomZoneName);
        }

        if (GameManager.Instance.isEnchantedOrbUpgradeUsed)
        {
            fortuneTellingDuration = 4;
        }

        // This is checked after the enchanted upgrade, so 3 wins when both upgrades are set.
        if (GameManager.Instance.isSuperiorOrbUpgradeUsed)
        {
            fortuneTellingDuration = 3;
        }

        // While the tutorial is enabled, nothing here starts the countdown.
        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled == false)
        {
            InvokeRepeating("Countdown", 1, 1);
        }
    }

    public void Countdown()
    {
        if (GameManager.Instance.isDisplayingDialogueBox == false && GameObject.Find("Crystal Orb").GetComponent<CrystalOrb>().isOnFortuneTellingCustomer == false)
        {
            leaveDuration -= 1;
        }

        if (leaveDuration == 0)
        {
            // Random.Range returns 0 to 99 here, so the -2 branch has a 60% chance.
            if (Random.Range(0, 100) < 60)
            {
                GameManager.Instance.reputationAmount -= 2;
                GameManager.Instance.UpdateReputationAmountText();

                GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, transform.parent);
                repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "- 2";

                LeanTween.moveLocalY(repChangeIndicatorInstance, 3, 0.5f).setOnComplete(() =>
                {
                    repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                });
            }
            else
            {
                GameManager.Instance.reputationAmount -= 3;
                GameManager.Instance.UpdateReputationAmountText();

                GameObject repChangeIndicatorInstance = Instantiate(GameManager.Instance.repChangeIndicatorInPlacePrefab, transform.parent);
                repChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                repChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "- 3";

                LeanTween.moveLocalY(repChangeIndicatorInstance, 3, 0.5f).setOnComplete(() =>
                {
                    repChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                });
            }

            GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        }
    }

    void Update()
    {
        if (didCrystalOrbLeave == true)
        {
            // The timer drains only while strictly between 0 and the duration, so something else
            // must set it below the duration to start it.
            if (fortuneTellingTimer < fortuneTellingDuration && fortuneTellingTimer > 0)
            {
                fortuneTellingTimer -= Time.deltaTime;

                // For example, 1.5 left of 3 gives a fill of 0.5; the clamp covers a last frame
                // that ends below zero.
                transform.Find("Order").Find("FortuneTellingMeterParent").Find("FortuneTellingMeter").GetComponent<Image>().fillAmount = Mathf.Clamp01(fortuneTellingTimer / fortuneTellingDuration);
            }
        }
    }
}
