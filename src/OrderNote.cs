/*
 * Lets the player accept an order by clicking its note. The first click outside an enchantment
 * minigame creates an order entry under the game manager's orders content. It copies the note's
 * recipe data into that entry, records it in the active and today's order lists, and numbers it
 * from the accepted-orders counter. The note is then moved under Shop, flown to OrderNoteTarget
 * and destroyed. In the tutorial, the first and second accepted orders also trigger extra tutorial
 * steps.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OrderNote : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Set on the first valid click so later clicks during the half-second flight cannot accept the
    /// same order again.
    /// </summary>
    private bool isAddedToInventory = false;
    private Transform orderNoteTarget;

    // Start is called before the first frame update
    void Start()
    {
        // The target is only looked up when the note is not inside an enchantment minigame, which
        // is the same condition that allows the click to act.
        if(transform.parent.name != "Enchantment Minigame(Clone)")
        {
            orderNoteTarget = GameObject.Find("OrderNoteTarget").transform;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!isAddedToInventory && transform.parent.name != "Enchantment Minigame(Clone)")
        {
            isAddedToInventory = true;
            GameAudioManager.instance.Play("PickPaper");
            GameObject newOrder = Instantiate(GameManager.Instance.recipePrefab, GameManager.Instance.ordersContent);
            GameManager.Instance.activeOrders.Add(newOrder);
            newOrder.transform.SetParent(GameManager.Instance.ordersContent);
            newOrder.GetComponent<CanvasGroup>().alpha = 0;
            newOrder.GetComponent<RecipeInfo>().recipe = GetComponent<RecipeInfo>().recipe;
            newOrder.GetComponent<RecipeInfo>().orderedBy = GetComponent<RecipeInfo>().orderedBy;
            newOrder.GetComponent<RecipeInfo>().daysLeft = GetComponent<RecipeInfo>().daysLeft;
            newOrder.GetComponent<RecipeInfo>().goldOffered = GetComponent<RecipeInfo>().goldOffered;
            newOrder.GetComponent<RecipeInfo>().customerItemId= GetComponent<RecipeInfo>().customerItemId;
            GameManager.Instance.numOfOrdersAccepted++;
            GameManager.Instance.ordersTakenToday.Add(newOrder);

            // In the tutorial, the first accepted order spawns a fortune telling customer.
            if(GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled && GameManager.Instance.numOfOrdersAccepted == 1)
            {
                GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().SpawnCustomerWithType(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().fortuneTellingCustomerPrefab);
            }
            // In the tutorial, the second accepted order shows the build button and makes the map
            // button visible but half transparent and non-interactable.
            if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled && GameManager.Instance.numOfOrdersAccepted == 2)
            {
                GameObject.Find("Shop").GetComponent<ShopTimer>().buildButton.SetActive(true);
                GameManager.Instance.shopSceneMapButton.GetComponent<CanvasGroup>().alpha = 0.5f;
                GameManager.Instance.shopSceneMapButton.SetActive(true);
                GameManager.Instance.shopSceneMapButton.GetComponent<Button>().interactable = false;
                TutorialManager.Instance.ShowTutorial(9031);
            }

            // The counter was incremented above, so ids start at 1. For example, the third
            // accepted order gets uniqueOrderId 3.
            newOrder.GetComponent<RecipeInfo>().uniqueOrderId = GameManager.Instance.numOfOrdersAccepted;
            LeanTween.alphaCanvas(newOrder.GetComponent<CanvasGroup>(), 1f, 0.5f).setEaseInCubic();
            // Reparenting to Shop and moving to last sibling keeps the note drawn above the rest
            // of the shop while it flies.
            transform.SetParent(GameObject.Find("Shop").transform);
            transform.SetAsLastSibling();
            // The note moves to the target's position over 0.5 seconds and is destroyed only when
            // the tween completes.
            LeanTween.move(this.gameObject, orderNoteTarget, 0.5f).setEaseInBack().setOnComplete(() =>
            {
                Destroy(this.gameObject);
            });
        }
    }
}
