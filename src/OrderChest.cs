/*
 * Opens the order selection panel when the chest is clicked. A click first fades out any arrow
 * hint under ChestArrowSpawnPoint. If no panel exists and no chain spirit is on screen, it then
 * plays the chest-opening animation and instantiates a panel under Shop that fades in.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class OrderChest : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private GameObject orderSelectionPanelPrefab;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only the first child of the spawn point is faded and destroyed.
        if (GameObject.Find("ChestArrowSpawnPoint").transform.childCount != 0)
        {
            GameObject.Find("ChestArrowSpawnPoint").transform.GetChild(0).GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        }

        if (GameObject.Find("OrderSelectionPanel(Clone)") == null && !GameManager.Instance.isChainSpiritOnScreen)
        {
            // Chest animation
            transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "close-to-open", true);
            // The looping "close-to-open" animation is replaced on track 0 by the queued looping
            // "open" animation once it finishes, with zero extra delay.
            transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.AddAnimation(0, "open", true, 0f);

            OpenOrderSelectionPanel();
        }
    }

    void OpenOrderSelectionPanel()
    {
        // The panel check is repeated here, so this method never creates a second panel even if it
        // is reached another way.
        if (GameObject.Find("OrderSelectionPanel(Clone)") == null)
        {
            GameAudioManager.instance.Play("OpenChest");
            GameObject orderSelectionPanel = Instantiate(orderSelectionPanelPrefab, GameObject.Find("Shop").transform);
            orderSelectionPanel.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.alphaCanvas(orderSelectionPanel.GetComponent<CanvasGroup>(), 1f, 0.25f);
            orderSelectionPanel.transform.SetAsLastSibling();
        }
    }
}
