/*
 * Marks a build spot in the shop or sanctuary and opens the upgrade selection panel for it when
 * clicked in build mode. Start finds the active scene by looking for objects named Shop, Sanctuary
 * or Station. For the first two, it tints the spot and swaps its tooltip when nothing in its
 * category can be bought now. Categories are keyed by the name of the spot's parent, which a click
 * also stores as the current build spot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;

public class BuildableSpot : MonoBehaviour, IPointerClickHandler
{
    string activeScene;

    public Color cantAffordColor;

    UITextWithVariable uiTextCantAfford;
    [HideInInspector]
    public string localizedTextCantAfford;

    private void Start()
    {
        uiTextCantAfford = GameManager.Instance.uiTexts.GetUITextWithVariableByText("You can't afford any upgrades available for this spot");
        // Reads the localized string by reflection from a field named Text plus the current
        // language's suffix.
        localizedTextCantAfford = (string)uiTextCantAfford.GetType().GetField("Text" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(uiTextCantAfford);

        if (GameObject.Find("Shop") != null)
        {
            activeScene = "Shop";

            var upgradesInSelectedSpot = DemoManager.instance.IsDemo() ? 
                GameManager.Instance.shopUpgrades.GetShopUpgradesByCategory(transform.parent.name).Where(upgrade => upgrade.IncludedInDemo).ToList() : 
                GameManager.Instance.shopUpgrades.GetShopUpgradesByCategory(transform.parent.name).ToList();

            // A spot is tinted only if every reputation-locked upgrade is still locked or too
            // expensive, and every unlocked one costs more than current gold. With 30 gold and 50
            // reputation, an unlocked upgrade at 40 and one needing 60 reputation at 20 leave
            // nothing buyable, so the spot is tinted. All is true on an empty list, so a category
            // with no upgrades is tinted too.
            if (upgradesInSelectedSpot.Where(upgrade => upgrade.IsReputationLocked).All(upgrade => upgrade.ReputationAmountToUnlock > GameManager.Instance.reputationAmount || upgrade.Cost > GameManager.Instance.goldAmount))
            {
                if (upgradesInSelectedSpot.Where(upgrade => !upgrade.IsReputationLocked).All(upgrade => upgrade.Cost > GameManager.Instance.goldAmount))
                {
                    GetComponent<Image>().color = cantAffordColor;
                    GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = localizedTextCantAfford;
                }
            }
        }

        else if (GameObject.Find("Sanctuary") != null)
        {
            activeScene = "Sanctuary";

            var upgradesInSelectedSpot = GameManager.Instance.sanctuaryUpgrades.GetSanctuaryUpgradesByCategory(transform.parent.name).ToList();

            if (upgradesInSelectedSpot.Where(upgrade => upgrade.IsReputationLocked).All(upgrade => upgrade.ReputationAmountToUnlock > GameManager.Instance.reputationAmount || upgrade.Cost > GameManager.Instance.goldAmount))
            {
                if (upgradesInSelectedSpot.Where(upgrade => !upgrade.IsReputationLocked).All(upgrade => upgrade.Cost > GameManager.Instance.goldAmount))
                {
                    GetComponent<Image>().color = cantAffordColor;
                    GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = localizedTextCantAfford;
                }
            }
        }

        else if (GameObject.Find("Station") != null)
        {
            activeScene = "Station";
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Opens at most one selection panel: a click is ignored outside build mode or while a
        // panel clone already exists.
        if (GameManager.Instance.isBuildModeOn)
        {
            if (GameObject.Find("UpgradeSelectionPanel(Clone)") == null)
            {
                GameAudioManager.instance.Play("UIGeneralClickPositive");
                GameManager.Instance.currentUpdrageBuildSpot = transform.parent.name;
                var upgradeSelectionPanel = Instantiate(GameManager.Instance.upgradeSelectionPanelPrefab, GameObject.Find(activeScene).transform);
                
                if (GameObject.Find("Shop") != null)
                {
                    // The scene's click detector panel is switched on and given the new panel;
                    // Station has no such branch.
                    GameManager.Instance.clickDetectorPanelShop.SetActive(true);
                    GameManager.Instance.clickDetectorPanelShop.GetComponent<ClickDetectorPanel>().currentPanel = upgradeSelectionPanel;
                }
                else if (GameObject.Find("Sanctuary") != null)
                {
                    GameManager.Instance.clickDetectorPanelSanctuary.SetActive(true);
                    GameManager.Instance.clickDetectorPanelSanctuary.GetComponent<ClickDetectorPanel>().currentPanel = upgradeSelectionPanel;
                }
            }
        }
    }
}
