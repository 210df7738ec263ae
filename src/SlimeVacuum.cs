/*
 * Implements a draggable vacuum that follows the pointer, sucks in slime pieces it touches, and
 * springs back to its start position on release. It sets GameManager.hasItemInHand while held.
 * When the isSlimeVacuum2UpgradeUsed flag set by ShopUpgradeInfo is on, it enlarges its collider.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SlimeVacuum : MonoBehaviour, IDragHandler, IPointerUpHandler, IBeginDragHandler, IPointerDownHandler
{
    public Vector3 originalPos;
    private bool isReturningToOrgPos;
    public bool isBeingHeld;

    public GameObject vacuumPoint;

    void Start()
    {
        // originalPos is captured once in world space, and every release tweens the vacuum back to
        // it.
        originalPos = transform.position;
        if (GameManager.Instance.isSlimeVacuum2UpgradeUsed)
        {
            this.GetComponent<CapsuleCollider2D>().size = new Vector2(120, 120);
        }
    }

    private void OnEnable()
    {
        if (GameManager.Instance.isSlimeVacuum2UpgradeUsed)
        {
            this.GetComponent<CapsuleCollider2D>().size = new Vector2(120, 120);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        LeanTween.cancel(gameObject);
        isReturningToOrgPos = false;
        isBeingHeld = true;
        GameManager.Instance.hasItemInHand = true;

        LeanTween.rotateZ(gameObject, -30f, 0.25f);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Applies the pointer delta in screen space and converts back through Camera.main, so the
        // vacuum keeps its depth. Reparenting to Shop and moving it to last sibling makes it draw
        // above its siblings.
        Vector3 screenP = Camera.main.WorldToScreenPoint(transform.position);

        screenP.x += eventData.delta.x;
        screenP.y += eventData.delta.y;

        transform.position = Camera.main.ScreenToWorldPoint(screenP);
        transform.SetParent(GameObject.Find("Shop").transform);
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// Implementing the pointer-down handler is what lets Unity deliver OnPointerUp to this object.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isBeingHeld = false;
        GameManager.Instance.hasItemInHand = false;

        // Blocks pickups until the 0.25 s move back to originalPos completes.
        isReturningToOrgPos = true;

        LeanTween.rotateZ(gameObject, 0f, 0.25f);

        LeanTween.move(gameObject, originalPos, 0.25f).setOnComplete(() =>
        {
            isReturningToOrgPos = false;
        });
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // isBeingVacuumed stops a piece from being tweened a second time if it enters the trigger
        // again.
        if (other.CompareTag("SlimePiece") && !other.GetComponent<SlimePiece>().isBeingVacuumed && !isReturningToOrgPos)
        {
            other.GetComponent<SlimePiece>().isBeingVacuumed = true;
            LeanTween.scale(other.gameObject, Vector3.zero, 0.75f).setEase(LeanTweenType.easeInBack);
            LeanTween.move(other.gameObject, vacuumPoint.transform, 0.75f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
            {
                other.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });
        }
    }

    void CheckIfHexingIsDone(Collider2D other)
    {
        // The Thief sits three parents above the collider. It is hexed only when its
        // dismissed-target count exactly equals the required count.
        if (other.transform.parent.parent.parent.GetComponent<Thief>().numOfDismissedHexTargets == GameManager.Instance.numOfTargetsNeededToHexThieves)
        {
            other.transform.parent.parent.parent.GetComponent<Thief>().HexThief();
        }
    }
}
