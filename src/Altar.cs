/*
 * Runs the sanctuary altar through GameManager.Instance fields and objects found by name. Each
 * time it is enabled, it clears the once-per-day ritual flag and any active ritual. It also lowers
 * an affiliation level after three ritual-free days. Clicking it fades away the altar alert. In
 * the demo a click only shows a floating locked message; otherwise it opens the upgrade panel at
 * most once per game day. OpenRitualSelectionPanel spawns the ritual choice separately, and
 * disabling the altar turns off the upgrade effect through the parent's SanctuaryUpgradePlacer.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Altar : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private GameObject ritualSelectionPanelPrefab;
    /// <summary>
    /// Cleared on every enable; OpenRitualSelectionPanel refuses to open a panel while it is true.
    /// </summary>
    public bool didSelectRitualToday;

    public GameObject altarUpgradeSelectionPanelPrefab;
    /// <summary>
    /// Enabled alongside each new upgrade panel and given that panel as its currentPanel.
    /// </summary>
    public GameObject clickDetectorPanel;

    void OnEnable()
    {
        didSelectRitualToday = false;

        // An active object named ActiveRitualParent must exist, or the transform access throws.
        // Only its first child is destroyed, and the active ritual id drops back to 0.
        if (GameObject.Find("ActiveRitualParent").transform.childCount != 0)
        {
            Destroy(GameObject.Find("ActiveRitualParent").transform.GetChild(0).gameObject);
            GameManager.Instance.activeRitualId = 0;
        }
        
        // Each of the three affiliations decays the same way. The counter must equal exactly 3;
        // then it restarts at 0, and the level drops by one and is held within 0 to 7. For
        // example, level 0 becomes -1 and is raised back to 0, while a counter already past 3
        // triggers nothing.
        if (GameManager.Instance.numOfConsecutiveDaysWithoutChaosRitual == 3)
        {
            GameManager.Instance.numOfConsecutiveDaysWithoutChaosRitual = 0;

            GameManager.Instance.chaosAffiliationLevel--;
            GameManager.Instance.chaosAffiliationLevel =
                GameManager.Instance.chaosAffiliationLevel <= 0 ? 0 : GameManager.Instance.chaosAffiliationLevel;
            GameManager.Instance.chaosAffiliationLevel =
                GameManager.Instance.chaosAffiliationLevel >= 7 ? 7 : GameManager.Instance.chaosAffiliationLevel;
        }
        
        if (GameManager.Instance.numOfConsecutiveDaysWithoutBalanceRitual == 3)
        {
            GameManager.Instance.numOfConsecutiveDaysWithoutBalanceRitual = 0;

            GameManager.Instance.balanceAffiliationLevel--;
            GameManager.Instance.balanceAffiliationLevel =
                GameManager.Instance.balanceAffiliationLevel <= 0 ? 0 : GameManager.Instance.balanceAffiliationLevel;
            GameManager.Instance.balanceAffiliationLevel =
                GameManager.Instance.balanceAffiliationLevel >= 7 ? 7 : GameManager.Instance.balanceAffiliationLevel;
        }
        
        if (GameManager.Instance.numOfConsecutiveDaysWithoutOrderRitual == 3)
        {
            GameManager.Instance.numOfConsecutiveDaysWithoutOrderRitual = 0;

            GameManager.Instance.orderAffiliationLevel--;
            GameManager.Instance.orderAffiliationLevel =
                GameManager.Instance.orderAffiliationLevel <= 0 ? 0 : GameManager.Instance.orderAffiliationLevel;
            GameManager.Instance.orderAffiliationLevel =
                GameManager.Instance.orderAffiliationLevel >= 7 ? 7 : GameManager.Instance.orderAffiliationLevel;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        GameObject alertAltar = GameObject.Find("AlertAltar");
        if (alertAltar != null)
        {
            // The callback uses the alert found here, since GameObject.Find sees only active
            // objects.
            LeanTween.alphaCanvas(alertAltar.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
            {
                alertAltar.SetActive(false);
            });
        }

        if (DemoManager.instance.IsDemo())
        {
            // The locked message spawns hidden and appears after 0.1 seconds. It rises to local Y
            // 3 over 0.6 seconds, then its FadeAndDestroyObject removes it.
            GameObject ritualsAreLockedIndicator = Instantiate(GameManager.Instance.lockedInDemoIndicatorPrefab, GameObject.Find("RitualsAreLockedMessageSpawnPoint").transform);
            ritualsAreLockedIndicator.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.delayedCall(0.1f, () =>
            {
                ritualsAreLockedIndicator.GetComponent<CanvasGroup>().alpha = 1;
            });
            ritualsAreLockedIndicator.GetComponent<TMPro.TMP_Text>().text = "Rituals are locked in demo!";

            LeanTween.moveLocalY(ritualsAreLockedIndicator, 3, 0.6f).setOnComplete(() =>
            {
                ritualsAreLockedIndicator.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });

            // Returning here keeps a demo click from ever reaching the upgrade panel.
            return;
        }



        // Three gates apply: build mode must be off, no ingredient panel may already be open, and
        // the altar must not have been used on the current GameManager day. Unity gives instances
        // a (Clone) suffix, which is what the name check relies on. altarLastInteractedDay is not
        // updated in this method.
        if (GameManager.Instance.isBuildModeOn == false
            && GameObject.Find("AltarIngredientSelectionPanel(Clone)") == null
            && GameManager.Instance.altarLastInteractedDay != GameManager.Instance.day)
        {
            var upgradePanel = Instantiate(altarUpgradeSelectionPanelPrefab, GameObject.Find("Sanctuary").transform);
            upgradePanel.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.alphaCanvas(upgradePanel.GetComponent<CanvasGroup>(), 1, 0.25f);
            // Made the last sibling so it draws above the rest of the Sanctuary UI.
            upgradePanel.transform.SetAsLastSibling();
            clickDetectorPanel.SetActive(true);
            clickDetectorPanel.GetComponent<ClickDetectorPanel>().currentPanel = upgradePanel;
        }
    }

    // Opens the ritual choice under the Sanctuary, once a day and never in the demo, where rituals
    // are locked.
    public void OpenRitualSelectionPanel()
    {
        if (didSelectRitualToday == false
            && DemoManager.instance.IsDemo() == false
            && GameObject.Find(ritualSelectionPanelPrefab.name + "(Clone)") == null)
        {
            var ritualSelectionPanel = Instantiate(ritualSelectionPanelPrefab, GameObject.Find("Sanctuary").transform);
            ritualSelectionPanel.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.alphaCanvas(ritualSelectionPanel.GetComponent<CanvasGroup>(), 1, 0.25f);
            ritualSelectionPanel.transform.SetAsLastSibling();
        }
    }

    private void OnDisable()
    {
        // The parent must carry a SanctuaryUpgradePlacer; the upgrade effect is switched off
        // whenever the altar is disabled.
        transform.parent.GetComponent<SanctuaryUpgradePlacer>().DisableUpgradeEffect();
    }
}
