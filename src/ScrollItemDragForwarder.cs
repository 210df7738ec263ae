/*
 * Forwards begin-drag, drag and end-drag events from a list item to the assigned ScrollRect, so
 * dragging on an item scrolls the list.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollItemDragForwarder : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// This must be assigned, because each handler calls it directly.
    /// </summary>
    public ScrollRect scrollRect;
    private void Start() {
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        scrollRect.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        scrollRect.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        scrollRect.OnEndDrag(eventData);
    }
}
