/*
 * Lets the player drag a rag over stains and sends it back to its wall spot on release. Begin-drag
 * swaps to the in-hand sprite and size, drag events move it by the pointer delta, and pointer-up
 * tweens it home and restores the wall look. Stains fade a step per contact and are cleaned on the
 * third, or at once with the enchanted-rag upgrade.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Rag : MonoBehaviour, IDragHandler, IPointerUpHandler, IBeginDragHandler, IPointerDownHandler
{

    [SerializeField] private Sprite ragInHandSprite;
    [SerializeField] private Sprite ragOnWallSprite;
    [SerializeField] private Sprite enchantedRagInHandSprite;
    [SerializeField] private Sprite enchantedRagOnWallSprite;
    /// <summary>
    /// Overwritten in Start with the scene position, which pointer-up tweens back to.
    /// </summary>
    [SerializeField] private Vector3 originalPos;
    /// <summary>
    /// True while the return tween runs, so a rag sliding home over a stain does not wipe it.
    /// </summary>
    private bool isReturningToOrgPos;
    public bool isBeingHeld;
    private RectTransform ragRectTransform;

    private void Start()
    {
        originalPos = transform.position;
        ragRectTransform = GetComponent<RectTransform>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!GameManager.Instance.isBuildModeOn)
        {
            if (GameObject.Find("Arrow(Clone)") != null)
            {
                GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            }

            // Cancels a return tween still in flight, so its completion callback cannot snap the
            // rag back to the wall look mid-drag.
            LeanTween.cancel(gameObject);
            isReturningToOrgPos = false;
            isBeingHeld = true;
            GameManager.Instance.hasItemInHand = true;
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("GrabRag").GetComponent<AudioSource>());
            if (GetComponent<ShopUpgradeInfo>().id == 5029)
            {
                GetComponent<Image>().sprite = enchantedRagInHandSprite;
            }
            else
            {
                GetComponent<Image>().sprite = ragInHandSprite;
            }
            // The in-hand collider is much smaller than the sprite, so only its centre touches
            // stains.
            ragRectTransform.sizeDelta = new Vector2(138f, 113f);
            GetComponent<BoxCollider2D>().size = new Vector2(40f, 40f);
        }
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (!GameManager.Instance.isBuildModeOn)
        {
            // The pointer delta is in pixels, so the position goes to screen space, is shifted,
            // and comes back to world space with its depth kept.
            Vector3 currentNodePosition = Camera.main.WorldToScreenPoint(transform.position);

            currentNodePosition.x += eventData.delta.x;
            currentNodePosition.y += eventData.delta.y;

            transform.position = Camera.main.ScreenToWorldPoint(currentNodePosition);


            // Moving under Shop as its last child draws the rag above the other shop UI while
            // held.
            transform.SetParent(GameObject.Find("Shop").transform);
            transform.SetAsLastSibling();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isBeingHeld = false;
        GameManager.Instance.hasItemInHand = false;
        isReturningToOrgPos = true;

        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("ReleaseRag").GetComponent<AudioSource>());
        // After the 0.25 s return, the rag goes back under RAG as first child with its wall
        // sprite, and rect and collider both become 70 by 179.
        LeanTween.move(gameObject, originalPos, 0.25f).setOnComplete(() => {
            isReturningToOrgPos = false;
            transform.SetParent(GameObject.Find("RAG").transform);
            transform.SetSiblingIndex(0);

            if (GetComponent<ShopUpgradeInfo>().id == 5029)
            {
                GetComponent<Image>().sprite = enchantedRagOnWallSprite;
            }
            else
            {
                GetComponent<Image>().sprite = ragOnWallSprite;
            }
            ragRectTransform.sizeDelta = new Vector2(70f, 179f);
            GetComponent<BoxCollider2D>().size = new Vector2(70f, 179f);
        });
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Stain") && !isReturningToOrgPos && !other.GetComponent<Stain>().isCleaned)
        {
            if (GameManager.Instance.isEnchantedRagUpgradeUsed)
            {
                CleanStain(other);
                return;
            }

            other.GetComponent<Stain>().counter++;

            // Alpha steps down per contact: counter 1 gives 0.67, 2 gives 0.34, and 3 gives 0.01
            // just before cleaning.
            LeanTween.alphaCanvas(other.GetComponent<Stain>().GetComponent<CanvasGroup>(), 1f - (other.GetComponent<Stain>().counter * 0.33f), 0.25f);

            if (other.GetComponent<Stain>().counter == 3)
            {
                CleanStain(other);
            }
        }
    }

    public void CleanStain(Collider2D other)
    {
        GameAudioManager.instance.Play("Wipe");

        other.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        other.GetComponent<Stain>().isCleaned = true;
        GameObject stainSparkleFX = Instantiate(GameManager.Instance.stainSparkleFXPrefab, other.transform);
        // Spawned at the stain, then moved under StainSlots so it is no longer a child of the
        // stain being faded out.
        stainSparkleFX.transform.SetParent(GameObject.Find("StainSlots").transform);

        GameManager.Instance.numOfStainsCleaned++;
        if (GameManager.Instance.numOfStainsCleaned >= 50)
        {
            SteamAchievementManager.Instance.Achieve("Achievement12");
        }

        // During the tutorial, the first cleaned stain triggers a customer spawned from the
        // spawner's thief prefab.
        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled && GameManager.Instance.numOfStainsCleaned == 1)
        {
            GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().SpawnCustomerWithType(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().thiefPrefab);
        }
    }
}
