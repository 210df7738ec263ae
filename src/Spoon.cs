/*
 * Lets the player drag a stirring spoon inside a bounded area over the cauldron. When released,
 * the spoon glides back to where it started. Dragging works only while isDraggable is true; it
 * starts false in Start. Release sets it false again, and the return tween restores it only if the
 * stirring minigame still allows stirring. While held, the spoon sets GameManager's hasItemInHand
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Spoon : MonoBehaviour, IBeginDragHandler, IDragHandler, IPointerUpHandler, IPointerDownHandler
{

    public Vector3 originalPos;
    bool isReturningToOrgPos;
    public bool isBeingHeld;
    public bool isDraggable;
    public RectTransform dragArea;
    public Canvas canvas;

    void Start()
    {
        // The starting position recorded here is the spot the spoon returns to each time it is
        // released.
        originalPos = transform.position;
        isDraggable = false;
        canvas = GetComponentInParent<Canvas>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (isDraggable) 
        {
            isBeingHeld = true;
            GameManager.Instance.hasItemInHand = true;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isDraggable && dragArea != null)
        {
            // Stops a return tween that is still running, so a new drag is not pulled back toward
            // the start.
            LeanTween.cancel(gameObject);

            Vector2 position = Input.mousePosition;

            Vector3[] corners = new Vector3[4];
            dragArea.GetWorldCorners(corners);
            float minX = corners[0].x;
            // GetWorldCorners returns bottom-left, top-left, top-right, bottom-right, so indices 0
            // and 2 give the minimum and maximum x and y.
            float maxX = corners[2].x;
            float minY = corners[0].y;
            float maxY = corners[2].y;

            position.x = Mathf.Clamp(position.x, minX, maxX);
            position.y = Mathf.Clamp(position.y, minY, maxY);

            // Keeps the spoon's current screen depth (z) so the world conversion does not change
            // its distance from the camera.
            Vector3 newPosition = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, Camera.main.WorldToScreenPoint(transform.position).z));
            transform.position = newPosition;

            transform.SetParent(GameObject.Find("Cauldron").transform);
            // Reparented under the Cauldron and moved to the last sibling, so it draws on top
            // while it is held.
            transform.SetAsLastSibling();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (isDraggable)
        {
            isBeingHeld = false;
            isDraggable = false;
            GameManager.Instance.hasItemInHand = false;

            isReturningToOrgPos = true;
            LeanTween.move(gameObject, originalPos, 0.25f).setOnComplete(() => {
                isReturningToOrgPos = false;
                // Dragging is re-enabled only if the stirring minigame's canStir is still true
                // when the spoon arrives back.
                if (GameObject.Find("CauldronStirringMinigame").GetComponent<BarColorInfoParser>().canStir) 
                {
                    isDraggable = true;
                }
            });
        }
    }
}
