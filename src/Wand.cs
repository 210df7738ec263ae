/*
 * Drives a draggable wand in the UI that casts hexes by overlapping trigger targets. Outside build
 * mode, starting a drag reveals the first child at half alpha, marks an item as held, turns off
 * the highlight on the object named "Wand", fades out any arrow hint and tilts the wand. Dragging
 * follows the pointer under "Shop". Releasing sends it back to where it started under "WAND".
 * Trigger callbacks dismiss slime targets, spawn and scale rune circles on thief targets, and flag
 * a thief as pointed at.
 */
using Coffee.UIEffects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Wand : MonoBehaviour, IDragHandler, IEventSystemHandler, IPointerUpHandler, IBeginDragHandler, IPointerDownHandler
{
    [SerializeField] float hexTimer;
    [SerializeField] float hexDuration = 5f;
    /// <summary>
    /// World position recorded once in Start; every release eases back to it.
    /// </summary>
    public Vector3 originalPos;
    private bool isReturningToOrgPos;
    /// <summary>
    /// True from the start of a drag until pointer up.
    /// </summary>
    public bool isBeingHeld;

    void Start()
    {
        originalPos = transform.position;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!GameManager.Instance.isBuildModeOn)
        {
            // Stops any return tween still running from a previous release so it does not fight
            // the new drag.
            LeanTween.cancel(gameObject);
            isReturningToOrgPos = false;
            isBeingHeld = true;
            transform.GetChild(0).gameObject.SetActive(true);
            LeanTween.alphaCanvas(transform.GetChild(0).GetComponent<CanvasGroup>(), 0.5f, 0.25f);
            GameManager.Instance.hasItemInHand = true;

            if (GameObject.Find("Wand").GetComponent<UIEffect>().enabled)
            {
                GameObject.Find("Wand").GetComponent<UIEffect>().enabled = false;
                GameObject.Find("Wand").GetComponent<UIEffectTweener>().enabled = false;
            }

            if (GameObject.Find("Arrow(Clone)") != null)
            {
                GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            }

            // Tilts to -60 degrees over 0.25 seconds; the completion callback is empty.
            LeanTween.rotateZ(this.gameObject, -60, 0.25f).setOnComplete(() =>
            {
            });
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!GameManager.Instance.isBuildModeOn)
        {
            // The pointer delta is in screen pixels, so the position goes to screen space, is
            // shifted, and comes back. For example, screen (100, 200) plus a delta of (5, -3)
            // gives (105, 197), and the depth is kept.
            Vector3 newPos = Camera.main.WorldToScreenPoint(transform.position);

            newPos.x += eventData.delta.x;
            newPos.y += eventData.delta.y;

            transform.position = Camera.main.ScreenToWorldPoint(newPos);

            // Reparented under "Shop" on every drag frame and made the last sibling, so it renders
            // above the other children of "Shop".
            transform.SetParent(GameObject.Find("Shop").transform);
            transform.SetAsLastSibling();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Runs even in build mode, and rotation and movement ease back together over 0.25 seconds.
        isBeingHeld = false;
        GameManager.Instance.hasItemInHand = false;
        isReturningToOrgPos = true;

        LeanTween.rotateZ(this.gameObject, 0, 0.25f);
        LeanTween.move(this.gameObject, originalPos, 0.25f).setOnComplete(() =>
        {
        isReturningToOrgPos = false;
        // Reparenting to "WAND" at index 0 waits for the move to finish; the child is deactivated
        // only once its fade reaches 0.
        transform.SetParent(GameObject.Find("WAND").transform);
        transform.SetSiblingIndex(0);
        LeanTween.alphaCanvas(transform.GetChild(0).GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
        {
            transform.GetChild(0).gameObject.SetActive(false);
        });
        });
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("HexTargetSlime"))
        {
            other.GetComponent<HexTarget>().DismissHexTarget();
            CheckIfHexingIsDone(other);
        }
        if (other.CompareTag("HexTargetThief"))
        {
            // Spawns at most one rune circle per target, even when the wand re-enters it.
            if (other.transform.childCount == 0)
            {
                GameObject runeCircle = Instantiate(other.GetComponent<HexTarget>().runeCirclePrefab, other.transform);
                LeanTween.alphaCanvas(runeCircle.GetComponent<CanvasGroup>(), 1, 0.25f);
            }

        }

        if (other.CompareTag("Thief"))
        {
            other.GetComponent<Thief>().isWandPointed = true;
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("HexTargetThief"))
        {
            other.GetComponent<HexTarget>().isRuneCircleScaling = true;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("HexTargetThief"))
        {
            other.GetComponent<HexTarget>().isRuneCircleScaling = false;
        }
        if (other.CompareTag("Thief"))
        {
            other.GetComponent<Thief>().isWandPointed = false;
        }
    }

    private void CheckIfHexingIsDone(Collider2D other)
    {
        // The hexable owner is the collider's great-grandparent, picked by name prefix. Thieves
        // use the threshold from GameManager, while the cat always needs 2. This runs after
        // DismissHexTarget.
        if (other.transform.parent.parent.parent.name.StartsWith("Thief"))
        {
            if (other.transform.parent.parent.parent.GetComponent<Thief>().numOfDismissedHexTargets == GameManager.Instance.numOfTargetsNeededToHexThieves)
            {
                other.transform.parent.parent.parent.GetComponent<Thief>().HexThief();
            }
        }

        if (other.transform.parent.parent.parent.name.StartsWith("CatInSlime"))
        {
            if (other.transform.parent.parent.parent.GetComponent<CatInSlime>().numOfDismissedHexTargets == 2)
            {
                other.transform.parent.parent.parent.GetComponent<CatInSlime>().HexSlime();
            }
        }
    }
}
