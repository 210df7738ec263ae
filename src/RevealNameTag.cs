/*
 * Fades nameTag in on pointer enter if the Button is interactable, and fades it out on exit.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class RevealNameTag : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject nameTag;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(!GetComponent<Button>().interactable)
        {
            return;
        }
        
        LeanTween.alphaCanvas(nameTag.GetComponent<CanvasGroup>(), 1f, 0.25f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // The exit has no interactable check, so the tag hides even if the button became
        // non-interactable while hovered.
        LeanTween.alphaCanvas(nameTag.GetComponent<CanvasGroup>(), 0f, 0.25f);
    }
}
