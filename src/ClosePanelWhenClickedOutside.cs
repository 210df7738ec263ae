/*
 * Closes a popup when the pointer clicks on this object itself, first undoing the visual state
 * that opened it: the selected farming patch tint for the seed panel, or the chest's open pose and
 * a closing sound for the order panel.
 */
using Coffee.UIExtensions;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ClosePanelWhenClickedOutside : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        if (gameObject.name == "SeedSelectionPanel(Clone)")
        {
            GameObject.Find("FarmingPatches").GetComponent<FarmingManager>().selectedFarmingPatch.GetComponent<Image>().color = Color.white; 
        }

        if (gameObject.name == "OrderSelectionPanel(Clone)")
        {
            GameObject.Find("Chest").transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "open-to-close", true);
            // Queued behind open-to-close on track 0, so the chest settles into its closed loop
            // once that animation finishes.
            GameObject.Find("Chest").transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "close", true, 0f);
            GameObject.Find("Audio").transform.Find("CloseChest").GetComponent<AudioSource>().Play();
        }

        LeanTween.alphaCanvas(gameObject.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() => { Destroy(gameObject); });
    }
}
