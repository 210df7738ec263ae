/*
 * Removes the upgrade in the build spot named by GameManager.currentUpdrageBuildSpot, then closes
 * the upgrade selection panel and hides the click detector panel. A spot tagged
 * SpriteSwappableUpgradeSlot keeps its first child and has it reset, while any other spot has that
 * child destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class RemoveUpgradeButton : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Set on the first click and never cleared here, so the button acts only once.
    /// </summary>
    public bool didRemove;

    public void OnPointerClick(PointerEventData eventData)
    {
        if(!didRemove)
        {
            didRemove = true;
        
            if(!GameObject.Find(GameManager.Instance.currentUpdrageBuildSpot).CompareTag("SpriteSwappableUpgradeSlot"))
            {
                Destroy(GameObject.Find(GameManager.Instance.currentUpdrageBuildSpot).transform.GetChild(0).gameObject);
            }
            else
            {
                // Resetting means restoring the default sprite, turning the effect off, emptying
                // isUsedCheckVariable and setting id to 0.
                GameObject.Find(GameManager.Instance.currentUpdrageBuildSpot).transform.GetChild(0).GetComponent<Image>().sprite = GameObject.Find(GameManager.Instance.currentUpdrageBuildSpot).transform.GetChild(0).GetComponent<ShopUpgradeInfo>().defaultSprite;
                GameObject.Find(GameManager.Instance.currentUpdrageBuildSpot).transform.GetChild(0).GetComponent<ShopUpgradeInfo>().DisableUpgradeEffect();
                GameObject.Find(GameManager.Instance.currentUpdrageBuildSpot).transform.GetChild(0).GetComponent<ShopUpgradeInfo>().isUsedCheckVariable = string.Empty;
                GameObject.Find(GameManager.Instance.currentUpdrageBuildSpot).transform.GetChild(0).GetComponent<ShopUpgradeInfo>().id=0;
            }
            
            GameObject.Find("UpgradeSelectionPanel(Clone)").transform.GetChild(0).GetComponent<UpgradeSelectionPanel>().CloseUpgradeSelectionPanel();
            
            // GameObject.Find sees only active objects, so a panel that is already hidden is
            // skipped.
            if(GameObject.Find("ClickDetectorPanel")!=null)
            {
                GameObject.Find("ClickDetectorPanel").SetActive(false);
            }
        }
    }
}
