/*
 * Fills the selection panel with one list element per upgrade for the build spot stored in
 * GameManager, and marks entries that are still locked. For shop slots it also adds a remove
 * button when something is built there. Closing fades the parent canvas group and then destroys
 * the parent; UpgradeInfo triggers this after equipping.
 */
using System.Linq;
using TMPro;
using UnityEngine;

public class UpgradeSelectionPanel : MonoBehaviour
{
    /// <summary>
    /// Set in ListUpgrades from the first root object found among Shop, Sanctuary and Station;
    /// otherwise the Inspector value stays.
    /// </summary>
    public string scene;

    void Start()
    {
        ListUpgrades();
    }

    public void ListUpgrades()
    {
        if (GameObject.Find("Shop") != null)
        {
            scene = "Shop";
        }
        else if (GameObject.Find("Sanctuary") != null)
        {
            scene = "Sanctuary";
        }
        else if (GameObject.Find("Station") != null)
        {
            scene = "Station";
        }

        if (scene == "Shop")
        {
            // Shop upgrades are limited to those flagged IncludedInDemo.
            foreach (ShopUpgrade upgrade in GameManager.Instance.shopUpgrades.GetShopUpgradesByCategory(GameManager.Instance.currentUpdrageBuildSpot).Where(upgrade => upgrade.IncludedInDemo))
            {
                GameObject upgradeInstance = Instantiate(GameManager.Instance.upgradeListElementPrefab, transform);
                // The asset is assigned right after Instantiate and before the element's Start
                // runs, which lets FillUpgradeInfo read it.
                upgradeInstance.GetComponent<UpgradeInfo>().shopUpgrade = upgrade;

                // Ids 5038 and 5027 never get the lock overlay, even when they are absent from
                // unlockedUpgrades.
                if (!GameManager.Instance.unlockedUpgrades.Contains(upgrade.Id) && upgrade.Id != 5038 && upgrade.Id != 5027)
                {
                    upgradeInstance.GetComponent<UpgradeInfo>().lockedIndicator.SetActive(true);
                    upgradeInstance.GetComponent<UpgradeInfo>().lockedIndicator.transform.Find("LockConditionsParent").Find("Cost").Find("CostText").GetComponent<TMP_Text>().text = upgrade.Cost.ToString();
                }

                // The reputation badge depends only on the lock flag and ownership, so it can show
                // even where the lock overlay was skipped.
                if (upgrade.IsReputationLocked && !GameManager.Instance.unlockedUpgrades.Contains(upgrade.Id))
                {
                    upgradeInstance.GetComponent<UpgradeInfo>().repCost.SetActive(true);
                    upgradeInstance.GetComponent<UpgradeInfo>().repCost.transform.Find("CostText").GetComponent<TMP_Text>().text = upgrade.ReputationAmountToUnlock.ToString();
                }
            }
        }
        else if (scene == "Sanctuary")
        {
            foreach (SanctuaryUpgrade upgrade in GameManager.Instance.sanctuaryUpgrades.GetSanctuaryUpgradesByCategory(GameManager.Instance.currentUpdrageBuildSpot))
            {
                GameObject upgradeInstance = Instantiate(GameManager.Instance.upgradeListElementPrefab, transform);
                upgradeInstance.GetComponent<UpgradeInfo>().sanctuaryUpgrade = upgrade;

                if (!GameManager.Instance.unlockedUpgrades.Contains(upgrade.Id))
                {
                    upgradeInstance.GetComponent<UpgradeInfo>().lockedIndicator.SetActive(true);
                    upgradeInstance.GetComponent<UpgradeInfo>().lockedIndicator.transform.Find("LockConditionsParent").Find("Cost").Find("CostText").GetComponent<TMP_Text>().text = upgrade.Cost.ToString();
                }

                if (upgrade.IsReputationLocked && !GameManager.Instance.unlockedUpgrades.Contains(upgrade.Id))
                {
                    upgradeInstance.GetComponent<UpgradeInfo>().repCost.SetActive(true);
                    upgradeInstance.GetComponent<UpgradeInfo>().repCost.transform.Find("CostText").GetComponent<TMP_Text>().text = upgrade.ReputationAmountToUnlock.ToString();
                }
            }
        }
        else if (scene == "Station")
        {
            // Station entries get no lock or reputation markers.
            foreach (StationUpgrade upgrade in GameManager.Instance.stationUpgrades.GetStationUpgradesByCategory(GameManager.Instance.currentUpdrageBuildSpot))
            {
                GameObject upgradeInstance = Instantiate(GameManager.Instance.upgradeListElementPrefab, transform);
                upgradeInstance.GetComponent<UpgradeInfo>().stationUpgrade = upgrade;
            }
        }

        if (scene == "Shop")
        {
            // A remove button appears when a normal slot's first child is not a placeholder, or
            // when a sprite-swappable slot's current upgrade has a non-zero id. For example, a
            // swappable slot whose child holds id 0 gets no button.
            if ((!GameObject.Find(GameManager.Instance.currentUpdrageBuildSpot).CompareTag("SpriteSwappableUpgradeSlot") && !GameObject.Find(GameManager.Instance.currentUpdrageBuildSpot).transform.GetChild(0).name.StartsWith("BuildableSpotIndicator")) || (GameObject.Find(GameManager.Instance.currentUpdrageBuildSpot).CompareTag("SpriteSwappableUpgradeSlot") && GameObject.Find(GameManager.Instance.currentUpdrageBuildSpot).transform.GetChild(0).GetComponent<ShopUpgradeInfo>().id != 0))
            {
                Instantiate(GameManager.Instance.removeUpgradeButtonPrefab, transform);
            }
        }
    }

    /// <summary>
    /// Fades the parent's CanvasGroup over 0.25 seconds and then destroys the parent.
    /// GameObject.Find only returns active objects, so the ClickDetectorPanel step is skipped when
    /// it is already hidden.
    /// </summary>
    public void CloseUpgradeSelectionPanel()
    {
        GameAudioManager.instance.Play("UIBackExit");
        LeanTween.alphaCanvas(transform.parent.gameObject.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
        {
            Destroy(transform.parent.gameObject);

            if (GameObject.Find("ClickDetectorPanel") != null)
            {
                GameObject.Find("ClickDetectorPanel").SetActive(false);
            }
        });
    }
}
