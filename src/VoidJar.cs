/*
 * Lets the player drag a jar that sucks up slime pieces it touches while held. OnBeginDrag opens
 * and tilts the jar, OnDrag moves it with the pointer, and OnPointerUp closes it and tweens it
 * back to originalPos. The trigger handler only vacuums between grab and release, and
 * isReturningToOrgPos blocks vacuuming during the return tween. Every handler does nothing while
 * build mode is on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Spine;
using Spine.Unity;

public class VoidJar : MonoBehaviour, IDragHandler, IPointerUpHandler, IBeginDragHandler, IPointerDownHandler
{
    /// <summary>
    /// World position captured in Start and used as the return target.
    /// </summary>
    public Vector3 originalPos;
    public GameObject vacuumPoint;

    private bool isReturningToOrgPos = false;
    public bool isBeingHeld;

    private void Start()
    {
        originalPos = transform.position;

        // The larger collider is applied here and in OnEnable, so a re-enabled jar also picks up
        // the upgrade.
        if(GameManager.Instance.isSlimeVacuum2UpgradeUsed)
        {
            GetComponent<CapsuleCollider2D>().size = new Vector2(140, 150);
        }
    }

    private void OnEnable()
    {
        if(GameManager.Instance.isSlimeVacuum2UpgradeUsed)
        {
            GetComponent<CapsuleCollider2D>().size = new Vector2(140, 150);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!GameManager.Instance.isBuildModeOn)
        {
            // Cancelling tweens stops a return move that is still running, so the jar can be
            // grabbed mid-return.
            LeanTween.cancel(gameObject);
            isReturningToOrgPos = false;
            isBeingHeld = true;
            GameManager.Instance.hasItemInHand = true;

            if (GameObject.Find("Arrow(Clone)") != null)
            {
                GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            }

            transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "Voldjar-open", false);
            GameObject.Find("Audio").transform.Find("OpenVoidJar").GetComponent<AudioSource>().Play();
            LeanTween.rotateZ(gameObject, 15, 0.25f);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!GameManager.Instance.isBuildModeOn)
        {
            // The pointer delta is added in screen space and converted back, which keeps the jar's
            // screen depth.
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(transform.position);
            screenPoint.x += eventData.delta.x;
            screenPoint.y += eventData.delta.y;
            transform.position = Camera.main.ScreenToWorldPoint(screenPoint);

            // Reparenting under Shop as the last sibling draws the jar above its siblings while it
            // is dragged.
            transform.SetParent(GameObject.Find("Shop").transform);
            transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// The event system sends OnPointerUp only to objects that handle pointer down, so this empty
    /// handler is needed for release to work.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!GameManager.Instance.isBuildModeOn)
        {
            isBeingHeld = false;
            GameManager.Instance.hasItemInHand = false;
            isReturningToOrgPos = true;

            LeanTween.rotateZ(gameObject, 0, 0.25f);
            transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "Voldjar-close", false);
            if (GameObject.Find("Audio").transform.Find("JarLoop").GetComponent<AudioSource>().isPlaying)
            {
                GameObject.Find("Audio").transform.Find("JarLoop").GetComponent<AudioSource>().Stop();
            }
            GameObject.Find("Audio").transform.Find("CloseVoidJar").GetComponent<AudioSource>().Play();
            // Once back in place, the jar takes the sibling index of ChestArrowSpawnPoint to
            // restore its draw order.
            LeanTween.move(gameObject, originalPos, 0.25f).setOnComplete(() =>
            {
                isReturningToOrgPos = false;

                transform.SetSiblingIndex(GameObject.Find("ChestArrowSpawnPoint").transform.GetSiblingIndex());
            });
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // isBeingVacuumed ensures each piece is taken only once, even if it re-enters the trigger.
        if (isBeingHeld && other.CompareTag("SlimePiece") && !other.GetComponent<SlimePiece>().isBeingVacuumed && !isReturningToOrgPos)
        {
            other.GetComponent<SlimePiece>().isBeingVacuumed = true;

            transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "Voldjar-vacuum", true);
            if (!GameObject.Find("Audio").transform.Find("JarLoop").GetComponent<AudioSource>().isPlaying)
            {
                GameObject.Find("Audio").transform.Find("JarLoop").GetComponent<AudioSource>().Play();
            }

            // The piece shrinks to zero while flying to vacuumPoint over 0.75 seconds, then fades
            // and destroys itself.
            LeanTween.scale(other.gameObject, Vector3.zero, 0.75f).setEase(LeanTweenType.easeInBack);
            LeanTween.move(other.gameObject, vacuumPoint.transform, 0.75f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
            {
                other.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });
        }
    }
}
