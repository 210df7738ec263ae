/*
 * Drives one entry of the upgrade selection list. It works out which scene is loaded, copies the
 * matching upgrade asset's data and localized tooltip into the entry, and handles buying and
 * placing. A click calls EquipUpgrade directly. UnlockUpgrade charges gold, checks reputation,
 * records the id in GameManager.Instance.unlockedUpgrades and then calls EquipUpgrade itself. The
 * asset field for the detected scene must be assigned before Start runs, because FillUpgradeInfo
 * reads it there.
 */
using System.Linq;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UpgradeInfo : MonoBehaviour, IPointerClickHandler
{
    public ShopUpgrade shopUpgrade;
    public SanctuaryUpgrade sanctuaryUpgrade;
    public StationUpgrade stationUpgrade;
    /// <summary>
    /// Set in Start from the first root object found, checked in the order Shop, Sanctuary,
    /// Station. If none exists, the Inspector value is kept.
    /// </summary>
    public string upgradeType;

    public int id;
    public string category;
    public int cost;
    public int repCostInt;
    public string upgradeName;
    public Image upgradeImage;
    public TMP_Text upgradeNameText;
    public string description;
    public string localizedUpgradeName;
    public string localizedUpgradeDescription;
    public GameObject lockedIndicator;
    /// <summary>
    /// Badge showing the reputation requirement; the panel turns it on when it lists the entry.
    /// </summary>
    public GameObject repCost;
    /// <summary>
    /// Counts shop equips made through this entry only. It starts at zero on each instance and
    /// drives the one-time tutorial step.
    /// </summary>
    private int numOfUpgradesBought;

    /// <summary>
    /// The first match wins, so a scene that holds both a Shop and a Sanctuary object is treated as
    /// Shop.
    /// </summary>
    private void Start()
    {
        if (GameObject.Find("Shop") != null)
        {
            upgradeType = "Shop";
        }
        else if (GameObject.Find("Sanctuary") != null)
        {
            upgradeType = "Sanctuary";
        }
        else if (GameObject.Find("Station") != null)
        {
            upgradeType = "Station";
        }

        FillUpgradeInfo(upgradeType);
    }

    /// <summary>
    /// Copies fields from the asset chosen by upgradeType and builds the hover tooltip on
    /// ReactToPointer; an unknown type leaves every field unchanged. upgradeNameText shows the
    /// plain Name, while the tooltip uses the localized strings.
    /// </summary>
    public void FillUpgradeInfo(string upgradeType)
    {
        if (upgradeType == "Shop")
        {
            id = shopUpgrade.Id;
            category = shopUpgrade.Category;
            cost = shopUpgrade.Cost;
            repCostInt = shopUpgrade.ReputationAmountToUnlock;
            upgradeName = shopUpgrade.Name;
            upgradeNameText.text = upgradeName;
            upgradeImage.sprite = shopUpgrade.Image;
            description = shopUpgrade.Description;
            // Looks up, by reflection, a public field named Name plus the suffix for the current
            // language index. Each asset type therefore needs one such string field per language.
            // If the field is absent, GetField returns null and GetValue throws.
            localizedUpgradeName = (string)shopUpgrade.GetType().GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(shopUpgrade);
            localizedUpgradeDescription = (string)shopUpgrade.GetType().GetField("Description" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(shopUpgrade);
            // The tooltip is the localized name in white, then a line break, then the description.
            // In the description the /z token becomes a comma, and the full-width colon,
            // exclamation mark, question mark, parentheses and semicolon become their ASCII forms.
            GetComponent<ReactToPointer>().TooltipMessage = "<color=white>" + localizedUpgradeName + "</color><br>" + localizedUpgradeDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }
        else if (upgradeType == "Sanctuary")
        {
            id = sanctuaryUpgrade.Id;
            category = sanctuaryUpgrade.Category;
            cost = sanctuaryUpgrade.Cost;
            repCostInt = sanctuaryUpgrade.ReputationAmountToUnlock;
            upgradeName = sanctuaryUpgrade.Name;
            upgradeNameText.text = upgradeName;
            // Sanctuary entries take their icon from UpgradeSelectionPanelImage.
            upgradeImage.sprite = sanctuaryUpgrade.UpgradeSelectionPanelImage;
            description = sanctuaryUpgrade.Description;
            localizedUpgradeName = (string)sanctuaryUpgrade.GetType().GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(sanctuaryUpgrade);
            localizedUpgradeDescription = (string)sanctuaryUpgrade.GetType().GetField("Description" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(sanctuaryUpgrade);
            GetComponent<ReactToPointer>().TooltipMessage = "<color=white>" + localizedUpgradeName + "</color><br>" + localizedUpgradeDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }
        else if (upgradeType == "Station")
        {
            id = stationUpgrade.Id;
            category = stationUpgrade.Category;
            cost = stationUpgrade.Cost;
            // No reputation requirement is read for stations, so repCostInt keeps its previous
            // value.
            upgradeName = stationUpgrade.Name;
            upgradeNameText.text = upgradeName;
            upgradeImage.sprite = stationUpgrade.Image;
            description = stationUpgrade.Description;
            localizedUpgradeName = (string)stationUpgrade.GetType().GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(stationUpgrade);
            localizedUpgradeDescription = (string)stationUpgrade.GetType().GetField("Description" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(stationUpgrade);
            // Unlike the other two branches, this tooltip leaves the name without the white color
            // tag.
            GetComponent<ReactToPointer>().TooltipMessage = localizedUpgradeName + "<br>" + localizedUpgradeDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }
    }

    /// <summary>
    /// Equips straight away with no gold or lock check; buying goes through UnlockUpgrade.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        EquipUpgrade();
    }

    /// <summary>
    /// Acts only for Shop and Sanctuary types. If the check fails, nothing changes.
    /// </summary>
    public void UnlockUpgrade()
    {
        if (upgradeType == "Shop")
        {
            // Gold must cover cost, and a reputation-locked upgrade also needs reputation of at
            // least repCostInt. Example: cost 50, gold 60, lock at 10 with reputation 5 fails;
            // with reputation 10 it passes and gold drops to 10.
            if ((!shopUpgrade.IsReputationLocked && cost <= GameManager.Instance.goldAmount) || (shopUpgrade.IsReputationLocked && cost <= GameManager.Instance.goldAmount && repCostInt <= GameManager.Instance.reputationAmount))
            {
                GameManager.Instance.goldAmount -= cost;
                GameManager.Instance.UpdateGoldAmountText();

                GameObject goldChangeIndicatorInstance;
                // A "- cost" label is spawned inside this entry, moved to local Y 3 over half a
                // second, then faded out and destroyed.
                goldChangeIndicatorInstance = Instantiate(GameManager.Instance.goldChangeIndicatorInPlacePrefab, transform);
                goldChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "- " + cost.ToString();
                LeanTween.moveLocalY(goldChangeIndicatorInstance, 3f, 0.5f).setOnComplete(() => { goldChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy(); });

                lockedIndicator.SetActive(false);
                // Recording the id makes the list show the upgrade as owned the next time the
                // panel is built.
                GameManager.Instance.unlockedUpgrades.Add(id);
                EquipUpgrade();
                GameManager.Instance.numOfShopUpgradesUnlocked++;
                // The check uses >=, so the achievement is requested again on every later unlock
                // past 28.
                if(GameManager.Instance.numOfShopUpgradesUnlocked >= 28)
                {
                    SteamAchievementManager.Instance.Achieve("Achievement6");
                }
            }
        }
        else if (upgradeType == "Sanctuary")
        {
            if ((!sanctuaryUpgrade.IsReputationLocked && cost <= GameManager.Instance.goldAmount) || (sanctuaryUpgrade.IsReputationLocked && cost <= GameManager.Instance.goldAmount && repCostInt <= GameManager.Instance.reputationAmount))
            {
                GameManager.Instance.goldAmount -= cost;
                GameManager.Instance.UpdateGoldAmountText();

                GameObject goldChangeIndicatorInstance;
                goldChangeIndicatorInstance = Instantiate(GameManager.Instance.goldChangeIndicatorInPlacePrefab, transform);
                goldChangeIndicatorInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                goldChangeIndicatorInstance.transform.GetChild(0).GetComponent<TMP_Text>().text = "- " + cost.ToString();
                LeanTween.moveLocalY(goldChangeIndicatorInstance, 3f, 0.5f).setOnComplete(() => { goldChangeIndicatorInstance.GetComponent<FadeAndDestroyObject>().FadeAndDestroy(); });

                lockedIndicator.SetActive(false);
                GameManager.Instance.unlockedUpgrades.Add(id);
                EquipUpgrade();
                GameManager.Instance.numOfSanctuaryUpgradesUnlocked++;
                // Same pattern as the shop counter, with a threshold of 27.
                if (GameManager.Instance.numOfSanctuaryUpgradesUnlocked >= 27)
                {
                    SteamAchievementManager.Instance.Achieve("Achievement5");
                }
            }
        }
    }

    /// <summary>
    /// Places this entry's upgrade in the slot object whose name equals its Category. That slot's
    /// first child is either a BuildableSpotIndicator(Clone) placeholder or the upgrade currently
    /// built there. Each shop and sanctuary path ends with the build effect, the panel close and
    /// ClickDetectorPanel hidden.
    /// </summary>
    public void EquipUpgrade()
    {
        if (upgradeType == "Shop")
        {
            // If the slot already holds this id, only the effect plays and the panel closes, so
            // nothing is rebuilt. The name test runs first, so the placeholder is never asked for
            // a ShopUpgradeInfo.
            if (GameObject.Find(shopUpgrade.Category).transform.GetChild(0).name != "BuildableSpotIndicator(Clone)" && id == GameObject.Find(shopUpgrade.Category).transform.GetChild(0).GetComponent<ShopUpgradeInfo>().id)
            {
                Instantiate(GameManager.Instance.buildFXPrefab, GameObject.Find(shopUpgrade.Category).transform);
                GameObject.Find("UpgradeSelectionPanel(Clone)").transform.GetChild(0).GetComponent<UpgradeSelectionPanel>().CloseUpgradeSelectionPanel();

                if (GameObject.Find("ClickDetectorPanel") != null)
                {
                    GameObject.Find("ClickDetectorPanel").SetActive(false);
                }
                return;
            }

            // Non-swappable slots drop their current upgrade. Destroy only takes effect at the end
            // of the frame, so the old child still exists while the new one is created.
            if (GameObject.Find(shopUpgrade.Category).transform.GetChild(0).name != "BuildableSpotIndicator(Clone)" && !shopUpgrade.SpriteSwappable)
            {
                Destroy(GameObject.Find(shopUpgrade.Category).transform.GetChild(0).gameObject);
            }

            if (!shopUpgrade.SpriteSwappable)
            {
                GameObject shopUpgradeInstance = Instantiate(GameManager.Instance.shopUpgradePrefab, GameObject.Find(shopUpgrade.Category).transform);
                shopUpgradeInstance.GetComponent<ShopUpgradeInfo>().shopUpgrade = shopUpgrade;
                // Moving the new instance to index 0 puts it ahead of the child awaiting
                // destruction, since this code reads the slot through GetChild(0).
                shopUpgradeInstance.transform.SetAsFirstSibling();
            }
            else
            {
                // Sprite-swappable slots keep their child and retarget it: the old effect is
                // disabled, the asset and id are replaced, the used check is reassigned, and the
                // sprite whose name equals the upgrade's Name is picked. The child must carry
                // ShopUpgradeInfo, and a name with no match gives a null sprite.
                GameObject.Find(shopUpgrade.Category).transform.GetChild(0).GetComponent<ShopUpgradeInfo>().DisableUpgradeEffect();
                GameObject.Find(shopUpgrade.Category).transform.GetChild(0).GetComponent<ShopUpgradeInfo>().shopUpgrade = shopUpgrade;
                GameObject.Find(shopUpgrade.Category).transform.GetChild(0).GetComponent<ShopUpgradeInfo>().id = shopUpgrade.Id;
                GameObject.Find(shopUpgrade.Category).transform.GetChild(0).GetComponent<ShopUpgradeInfo>().AssignIsUsedCheckVariable();
                GameObject.Find(shopUpgrade.Category).transform.GetChild(0).GetComponent<Image>().sprite = GameObject.Find(shopUpgrade.Category).transform.GetChild(0).GetComponent<ShopUpgradeInfo>().upgradeSprites.Where(sprite => sprite.name == shopUpgrade.Name).FirstOrDefault();
            }

            numOfUpgradesBought++;

            // On this entry's first equip, and only while the TutorialManager on GameCanvas is
            // enabled, the wand effects are switched off and any Arrow(Clone) is replaced by a new
            // arrow at BuildButtonArrowSpawnPoint.
            if (numOfUpgradesBought == 1 && GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled == true)
            {
                GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffect>().enabled = false;
                GameObject.Find("Wand").GetComponent<Coffee.UIEffects.UIEffectTweener>().enabled = false;

                if (GameObject.Find("Arrow(Clone)") != null)
                {
                    GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                }

                Instantiate(GameManager.Instance.arrowPrefab, GameObject.Find("BuildButtonArrowSpawnPoint").transform);
            }

            // ClickDetectorPanel is hidden here immediately as well as in the close callback after
            // the fade.
            Instantiate(GameManager.Instance.buildFXPrefab, GameObject.Find(shopUpgrade.Category).transform);
            GameObject.Find("UpgradeSelectionPanel(Clone)").transform.GetChild(0).GetComponent<UpgradeSelectionPanel>().CloseUpgradeSelectionPanel();
            if (GameObject.Find("ClickDetectorPanel") != null)
            {
                GameObject.Find("ClickDetectorPanel").SetActive(false);
            }
        }
        else if (upgradeType == "Sanctuary")
        {
            // The build spot stored in GameManager picks the method. BASKET1, FARMING1 and any
            // spot starting with HALLOWEEN swap the child object as shop upgrades do; every other
            // spot hands the asset to the slot's SanctuaryUpgradePlacer.
            if (GameManager.Instance.currentUpdrageBuildSpot == "BASKET1" || GameManager.Instance.currentUpdrageBuildSpot == "FARMING1" || GameManager.Instance.currentUpdrageBuildSpot.StartsWith("HALLOWEEN"))
            {
                if (GameObject.Find(sanctuaryUpgrade.Category).transform.GetChild(0).name != "BuildableSpotIndicator(Clone)" && id == GameObject.Find(sanctuaryUpgrade.Category).transform.GetChild(0).GetComponent<SanctuaryUpgradeInfo>().id)
                {
                    Instantiate(GameManager.Instance.buildFXPrefab, GameObject.Find(sanctuaryUpgrade.Category).transform);
                    GameObject.Find("UpgradeSelectionPanel(Clone)").transform.GetChild(0).GetComponent<UpgradeSelectionPanel>().CloseUpgradeSelectionPanel();

                    if (GameObject.Find("ClickDetectorPanel") != null)
                    {
                        GameObject.Find("ClickDetectorPanel").SetActive(false);
                    }
                    return;
                }

                if (GameObject.Find(sanctuaryUpgrade.Category).transform.GetChild(0).name != "BuildableSpotIndicator(Clone)")
                {
                    Destroy(GameObject.Find(sanctuaryUpgrade.Category).transform.GetChild(0).gameObject);
                }

                // First sibling for the same deferred-Destroy reason as in the shop path.
                GameObject sanctuaryUpgradeInstance = Instantiate(GameManager.Instance.sanctuaryUpgradePrefab, GameObject.Find(sanctuaryUpgrade.Category).transform);
                sanctuaryUpgradeInstance.GetComponent<SanctuaryUpgradeInfo>().sanctuaryUpgrade = sanctuaryUpgrade;
                sanctuaryUpgradeInstance.transform.SetAsFirstSibling();
            }
            else
            {
                // The asset is assigned before PlaceUpgrade so the placer acts on this upgrade.
                GameObject.Find(sanctuaryUpgrade.Category).GetComponent<SanctuaryUpgradePlacer>().sanctuaryUpgrade = sanctuaryUpgrade;
                GameObject.Find(sanctuaryUpgrade.Category).GetComponent<SanctuaryUpgradePlacer>().PlaceUpgrade();
            }

            Instantiate(GameManager.Instance.buildFXPrefab, GameObject.Find(sanctuaryUpgrade.Category).transform);
            GameObject.Find("UpgradeSelectionPanel(Clone)").transform.GetChild(0).GetComponent<UpgradeSelectionPanel>().CloseUpgradeSelectionPanel();
            if (GameObject.Find("ClickDetectorPanel") != null)
            {
                GameObject.Find("ClickDetectorPanel").SetActive(false);
            }
        }
    }
}
