/*
 * A draggable candle in a minigame where candles are first placed and then lit. Dragging moves it
 * with the pointer. Touching an empty slot tagged CandleSpot makes that slot its target, and on
 * release it snaps into the slot or tweens back to where it started. Once placed, it reports to
 * the CandleMinigameManager on magicCircle, which then highlights candles at random. Clicking a
 * highlighted, unlit candle lights it and raises the star rating. After five seconds the flame
 * goes out, with a rating penalty, unless every candle is lit by then.
 */
using System.Collections;
using System.Linq;
using Coffee.UIEffects;
using UnityEngine;
using UnityEngine.EventSystems;

public class Candle : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler, IPointerClickHandler
{
    public bool isOnCandleSlot;
    public bool isPlaced;
    public bool isLit;
    public bool isHighlighted;

    /// <summary>
    /// Captured in world space in Start and used as the return point when the candle is dropped
    /// away from a slot.
    /// </summary>
    [SerializeField] private Vector3 originalPos;

    /// <summary>
    /// Blocks dragging while the 0.25 s return tween is running.
    /// </summary>
    private bool isReturningToOrgPos;

    public Transform targetSlot;
    public GameObject magicCircle;

    public Sprite litSprite; // Assign the lit candle sprite in the inspector
    public Sprite unlitSprite; // Assign the unlit candle sprite in the inspector

    private void Start()
    {
        originalPos = transform.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isPlaced && !isReturningToOrgPos)
        {
            // The position is converted to screen space, moved by the pointer delta in pixels, and
            // converted back, so the candle follows the pointer while its depth stays the same.
            var screenPos = Camera.main.WorldToScreenPoint(transform.position);
            screenPos.x += eventData.delta.x;
            screenPos.y += eventData.delta.y;
            transform.position = Camera.main.ScreenToWorldPoint(screenPos);

            // Moving it to the end of its sibling list draws the candle above its siblings while
            // it is dragged.
            transform.SetAsLastSibling();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!isPlaced)
        {
            if (isOnCandleSlot)
            {
                // The candle is parented to the slot's first child, which gives that child a child
                // of its own, and OnTriggerEnter2D reads that as an occupied slot.
                transform.SetParent(targetSlot.GetChild(0));
                LeanTween.move(gameObject, targetSlot.GetChild(0), 0.25f)
                    .setOnComplete(() =>
                    {
                        // isPlaced becomes true only when the tween finishes, just before the
                        // manager is asked whether every candle is in place.
                        isPlaced = true;
                        magicCircle.GetComponent<CandleMinigameManager>().CheckIfAllCandlesArePlaceIntoSlot();
                    });
            }
            else
            {
                isReturningToOrgPos = true;
                LeanTween.move(gameObject, originalPos, 0.25f)
                    .setOnComplete(() => { isReturningToOrgPos = false; });
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("CandleSpot"))
        {
            // A slot is accepted only if its first child has no children; the slot's image is
            // tinted black to show it is targeted.
            if (other.transform.GetChild(0).childCount == 0)
            {
                other.GetComponent<UnityEngine.UI.Image>().color = Color.black;
                targetSlot = other.transform;
                isOnCandleSlot = true;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("CandleSpot"))
        {
            // Any CandleSpot that is left resets the tint and the target, including a slot that
            // was never accepted.
            other.GetComponent<UnityEngine.UI.Image>().color = Color.white;
            targetSlot = null;
            isOnCandleSlot = false;
        }
    }

    /// <summary>
    /// Highlights the candle for 1.5 s, the window in which a click can light it.
    /// </summary>
    public IEnumerator HighlightCandle()
    {
        GetComponent<UIEffect>().enabled = true;
        GetComponent<UIEffectTweener>().enabled = true;
        isHighlighted = true;
        yield return new WaitForSeconds(1.5f);

        // If the candle was lit during the window, LightCandle has already turned the effects off
        // and cleared isHighlighted.
        if (!isLit)
        {
            GetComponent<UIEffect>().enabled = false;
            GetComponent<UIEffectTweener>().enabled = false;
            isHighlighted = false;
        }
    }

    public IEnumerator LightCandle()
    {
        transform.GetChild(0).gameObject.SetActive(true);
        isLit = true;
        // Each successful lighting adds 0.25 and each flame that goes out subtracts 0.3, so
        // lighting a candle and then losing it costs 0.05 overall.
        GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().UpdateStarRating(0.25f);
        GetComponent<UIEffect>().enabled = false;
        GetComponent<UIEffectTweener>().enabled = false;
        isHighlighted = false;

        magicCircle.GetComponent<CandleMinigameManager>().CheckIfAllCandlesAreLit();

        yield return new WaitForSeconds(5f);

        // After 5 s, unless every candle in the manager is lit, this candle goes out and can be
        // highlighted again.
        if (!magicCircle.GetComponent<CandleMinigameManager>()
                .candles.All(candle => candle.GetComponent<Candle>().isLit))
        {
            transform.GetChild(0).gameObject.SetActive(false);
            isLit = false;
            GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().UpdateStarRating(-0.3f);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click counts only during a highlight window and only on an unlit candle.
        if (isHighlighted && !isLit)
        {
            StartCoroutine(LightCandle());
        }
    }
}
