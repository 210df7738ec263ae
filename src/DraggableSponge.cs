/*
 * Runs the sponge in the stain minigame: the player drags it into a water bowl to wet it, then
 * across stains, and it springs back to its start position on release. Each stain needs three
 * passes. For Cleanse recipes the stains fade out and are destroyed, while for Apply recipes they
 * fade in and stay. Each finished stain is counted on the PoisonCleaningMinigameManager, which is
 * then asked to check for completion.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DraggableSponge : MonoBehaviour, IDragHandler, IPointerUpHandler, IBeginDragHandler, IPointerDownHandler
{
    [SerializeField] private Vector3 originalPos;

    private bool isReturningToOrgPos = false;
    public bool isBeingHeld = false;
    public bool isWet = false;

    private void Start()
    {
        // Home position for the return tween, captured once at Start.
        originalPos = transform.position;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Cancelling stops a running return tween so it cannot pull the sponge back mid-drag;
        // child 0 is faded out while the sponge is held and faded back in once it has returned.
        LeanTween.cancel(gameObject);
        isReturningToOrgPos = false;
        isBeingHeld = true;
        GameManager.Instance.hasItemInHand = true;
        LeanTween.alphaCanvas(transform.GetChild(0).GetComponent<CanvasGroup>(), 0, 0.25f);

    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 objectPos = Camera.main.WorldToScreenPoint(transform.position);
        objectPos.x += eventData.delta.x;
        objectPos.y += eventData.delta.y;
        transform.position = Camera.main.ScreenToWorldPoint(objectPos);
        // Reparenting to the minigame root and moving the sponge to the last sibling makes it draw
        // above the other children.
        transform.SetParent(GameObject.Find("PoisonCleaningMinigame(Clone)").transform);
        transform.SetAsLastSibling();

    }

    public void OnPointerDown(PointerEventData eventData)
    {

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isBeingHeld = false;
        GameManager.Instance.hasItemInHand = false;
        // While this is true, the trigger checks ignore stains and the bowl, so sliding back over
        // them on the way home has no effect.
        isReturningToOrgPos = true;
        LeanTween.move(gameObject, originalPos, 0.25f).setOnComplete(() =>
        {
            isReturningToOrgPos = false;
            LeanTween.alphaCanvas(transform.GetChild(0).GetComponent<CanvasGroup>(), 1, 0.25f);
        });
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Stain") && !isReturningToOrgPos && isWet
            && (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Cleanse")
            && !other.GetComponent<Stain>().isCleaned)
        {
            other.GetComponent<Stain>().counter++;
            // Alpha drops by 0.33 per pass, giving 0.67, 0.34 and then 0.01 on the third pass,
            // when the stain is cleaned.
            LeanTween.alphaCanvas(other.GetComponent<Stain>().GetComponent<CanvasGroup>(), 1 - other.GetComponent<Stain>().counter * 0.33f, 0.25f); // Makes the stains less visible

            if (other.GetComponent<Stain>().counter == 3)
            {
                CleanStain(other);
                GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().counter += 1;
                GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().CheckIfCompleted();
            }
        }
        if (other.CompareTag("Stain") && !isReturningToOrgPos && isWet
      && (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Apply")
      && !other.GetComponent<Stain>().isCleaned)
        {
            other.GetComponent<Stain>().counter++;
            // Apply runs the other way, giving 0.33, 0.66 and then 0.99, so the stain stays
            // visible once it is done.
            LeanTween.alphaCanvas(other.GetComponent<Stain>().GetComponent<CanvasGroup>(), other.GetComponent<Stain>().counter * 0.33f, 0.25f);
            if (other.GetComponent<Stain>().counter == 3)
            {
                CleanStain(other);
                GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().counter += 1;
                GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().CheckIfCompleted();
            }
        }
        // Wetting needs the manager's state to be non-empty and only takes effect after the 0.5 s
        // fade-in of child 2 completes; nothing here makes the sponge dry again.
        if (other.CompareTag("WaterBowl") && GameObject.Find("PoisonCleaningMinigame(Clone)").GetComponent<PoisonCleaningMinigameManager>().state != string.Empty && !isReturningToOrgPos)
        {
            LeanTween.alphaCanvas(transform.GetChild(2).GetComponent<CanvasGroup>(), 1, 0.5f).setOnComplete(() =>
            {
                isWet = true;
            });
        }


    }

    public void CleanStain(Collider2D other)
    {
        // Marking the stain cleaned stops any further passes. Apply stains stop at this point,
        // while Cleanse stains play the wipe sound, fade out and spawn sparkles as a child of the
        // stain.
        other.GetComponent<Stain>().isCleaned = true;
        if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Apply")
        {
            return;
        }
        else
        {

            GameAudioManager.instance.Play("Wipe");
            other.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            Instantiate(GameManager.Instance.stainSparkleFXPrefab, other.transform);
        }
    }
}
