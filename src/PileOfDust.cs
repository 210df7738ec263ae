/*
 * A pile of ground mineral that the player drags into the cauldron at the crafting station.
 * Dragging works only while isDraggable is true, and Start clears that flag, so the pile cannot
 * move until the flag is set. On release, a pile over the cauldron is shrunk away and becomes an
 * ingredient in the first empty IngredientSlot; any other drop tweens it back to originalPos and
 * starts a bobbing loop. After each add, the filled slot count decides whether the brewing button
 * turns on and whether the cauldron minigame starts.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Spine.Unity;

public class PileOfDust : MonoBehaviour, IDragHandler, IPointerUpHandler, IBeginDragHandler, IPointerDownHandler
{
    /// <summary>
    /// The return target for a drop away from the cauldron; this class only reads it.
    /// </summary>
    public Vector3 originalPos;
    /// <summary>
    /// True while the return tween runs and reset when that tween completes.
    /// </summary>
    private bool isReturningToOrgPos = false;
    public bool isBeingHeld = false;
    public bool isDraggable = false;
    public bool onCauldron = false;
    /// <summary>
    /// Set once when the pile goes into the cauldron; blocks both a second add and the return path.
    /// </summary>
    public bool isAddedToCauldron = false;

    void Start()
    {
        isDraggable = false;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (isDraggable == true)
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("PickMineral").GetComponent<AudioSource>());

            isBeingHeld = true;
            GameManager.Instance.hasItemInHand = true;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isDraggable == true)
        {
            // Cancels every tween on this object, including the return move and the ping-pong bob,
            // so neither pulls against the drag.
            LeanTween.cancel(gameObject);

            Vector3 screenPoint = Camera.main.WorldToScreenPoint(transform.position);
            screenPoint.x += eventData.delta.x;
            screenPoint.y += eventData.delta.y;
            transform.position = Camera.main.ScreenToWorldPoint(screenPoint);

            // Reparented to CraftingStation on each drag and made its last child, so the pile is
            // drawn above the station's other UI.
            transform.SetParent(GameObject.Find("CraftingStation").transform);
            transform.SetAsLastSibling();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Cleared on every release, even for a pile that cannot be dragged.
        isBeingHeld = false;
        if (isDraggable == false)
        {
            return;
        }
        // Cleared on every release of a draggable pile. The return path turns it back on, but a
        // piece dropped into the cauldron stays locked.
        isDraggable = false;
        GameManager.Instance.hasItemInHand = false;

        if (onCauldron == true && isAddedToCauldron == false)
        {
            isAddedToCauldron = true;             

            // The pile shrinks to zero with an ease-in-back over 0.25 s, and everything below runs
            // when that shrink completes. Destroy is delayed a further 0.25 s.
            LeanTween.scale(gameObject, Vector3.zero, 0.25f).setEaseInBack().setOnComplete(() =>
            {
                Destroy(gameObject, 0.25f);

                // Picks the first tagged slot that has no child. If every slot is full, no
                // ingredient is made, but the checks further down still run.
                var emptySlot = GameObject.FindGameObjectsWithTag("IngredientSlot").Where(slot => slot.transform.childCount == 0).FirstOrDefault();

                if (emptySlot != null)
                {
                    GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("DropObjectIntoCauldron").GetComponent<AudioSource>());

                    var instantiatedIngredient = Instantiate(GameManager.Instance.ingredientPrefab, emptySlot.transform);
                    // The new ingredient is the one whose id equals mineralInMortarId.
                    instantiatedIngredient.GetComponent<IngredientInfo>().ingredient = GameManager.Instance.ingredients.GetIngredientById(GameManager.Instance.mineralInMortarId);
                    instantiatedIngredient.GetComponent<CanvasGroup>().alpha = 0f;
                    LeanTween.alphaCanvas(instantiatedIngredient.GetComponent<CanvasGroup>(), 1f, 0.25f);

                    // The cauldron is tinted only if the ingredient's Color string parses as an
                    // HTML color such as "#FF0000" or "red"; the tint blends from the current
                    // color over 0.25 s.
                    if (ColorUtility.TryParseHtmlString(instantiatedIngredient.GetComponent<IngredientInfo>().ingredient.Color, out Color color))
                    {
                        StartCoroutine(GameManager.Instance.LerpColor(GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<SkeletonGraphic>().color, color, 0.25f, (c) =>
                        {
                            GameObject.Find("Cauldron").transform.GetChild(0).GetComponent<SkeletonGraphic>().color = c;
                        }));
                    }
                }

                var ingredientsAdded = GameObject.FindGameObjectsWithTag("IngredientSlot").Where(slot => slot.transform.childCount != 0).ToList();

                // Exactly two filled slots with selectedRecipeId 0 enables the brewing button.
                // With three slots, the button turns on at the second add and this test fails
                // again at the third.
                if (ingredientsAdded.Count == 2 && GameManager.Instance.selectedRecipeId == 0)
                {
                    GameObject.Find("StartBrewingButton").GetComponent<Button>().interactable = true;
                }

                // All is true when every tagged slot has a child, which is also the case when no
                // slot carries the tag.
                if (GameObject.FindGameObjectsWithTag("IngredientSlot").All(slot => slot.transform.childCount != 0) == true)
                {                    
                    GameObject.Find("RecipeProgressPanel").GetComponent<RecipeProgressPanel>().InstantiateCauldronMinigame();

                    if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled == true)
                    {
                        TutorialManager.Instance.ShowTutorial(9026);
                        GameObject.Find("Minerals Box").GetComponent<Image>().raycastTarget = false;
                    }                    
                }
            });
        }
        else if (isAddedToCauldron == false)
        {
            isReturningToOrgPos = true;
            isDraggable = true;

            // Moves back over 0.25 s, then bobs 0.1 units up and down, one second each way, in an
            // endless ping-pong.
            LeanTween.move(gameObject, originalPos, 0.25f).setOnComplete(() =>
            {
                isReturningToOrgPos = false;
                LeanTween.moveY(gameObject, transform.position.y + 0.1f, 1f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
            });
        }
    }

    /// <summary>
    /// The cauldron is recognised by its tag alone.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Cauldron"))
        {
            onCauldron = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Cauldron"))
        {
            onCauldron = false;
        }
    }
}
