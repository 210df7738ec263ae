/*
 * Fills the end-of-day report with three horizontal lists built from GameManager: orders crafted
 * today, orders left, and orders expired today. Start reveals a section's label and scroll view
 * only when its list is non-empty. Each section is then filled with recipe prefab clones that copy
 * fields from the order's RecipeInfo. CloseEndDayPanel fades out and destroys the parent panel,
 * which takes this component with it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CraftsReportPanel : MonoBehaviour
{
    public GameObject ordersCraftedText;
    public GameObject ordersCraftedScrollView;
    public Transform ordersCraftedContent;
    public GameObject ordersLeftText;
    public GameObject ordersLeftScrollView;
    public Transform ordersLeftContent;
    public GameObject ordersExpiredText;
    public GameObject ordersExpiredScrollView;
    public Transform ordersExpiredContent;

    /// <summary>
    /// An empty list leaves its section inactive here, so a day with nothing expired gets no
    /// expired header from this method.
    /// </summary>
    void Start()
    {
        if (GameManager.Instance.ordersCraftedToday.Count > 0)
        {
            DisplayOrdersCrafted();
        }

        if (GameManager.Instance.ordersLeft.Count > 0)
        {
            DisplayOrdersLeft();
        }

        if (GameManager.Instance.ordersExpiredToday.Count > 0)
        {
            DisplayOrdersExpired();
        }        
    }

    void DisplayOrdersCrafted()
    {
        ordersCraftedText.SetActive(true);
        ordersCraftedScrollView.SetActive(true);

        // OrderBy sorts by daysLeft ascending into a new list and leaves GameManager's list as it
        // was. The sort is stable, so days 3, 1, 1 come out as 1, 1, 3 with the two 1s in their
        // original order.
        foreach (GameObject order in GameManager.Instance.ordersCraftedToday.OrderBy(order => order.GetComponent<RecipeInfo>().daysLeft).ToList())
        {
            // Each clone is sized 100 by 100 under this section's content. It gets five RecipeInfo
            // fields assigned from the order, and its other fields keep the prefab's values.
            GameObject recipePrefabClone = Instantiate(GameManager.Instance.recipePrefab, ordersCraftedContent);
            recipePrefabClone.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            recipePrefabClone.GetComponent<RecipeInfo>().recipe = order.GetComponent<RecipeInfo>().recipe;
            recipePrefabClone.GetComponent<RecipeInfo>().orderedBy = order.GetComponent<RecipeInfo>().orderedBy;
            recipePrefabClone.GetComponent<RecipeInfo>().daysLeft = order.GetComponent<RecipeInfo>().daysLeft;
            recipePrefabClone.GetComponent<RecipeInfo>().goldOffered = order.GetComponent<RecipeInfo>().goldOffered;
            recipePrefabClone.GetComponent<RecipeInfo>().customerItemId = order.GetComponent<RecipeInfo>().customerItemId;
            // Each clone's forwarder is tied to the ScrollRect of its own section, not to another
            // list's.
            recipePrefabClone.GetComponent<ScrollItemDragForwarder>().enabled = true;
            recipePrefabClone.GetComponent<ScrollItemDragForwarder>().scrollRect = ordersCraftedScrollView.GetComponent<ScrollRect>();
        }
        // A horizontal normalized position of 0 puts the list at its left end, so the sorted list
        // opens on the order with the fewest days left.
        ordersCraftedScrollView.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0f;
    }

    void DisplayOrdersLeft()
    {
        ordersLeftText.SetActive(true);
        ordersLeftScrollView.SetActive(true);

        foreach (GameObject order in GameManager.Instance.ordersLeft.OrderBy(order => order.GetComponent<RecipeInfo>().daysLeft).ToList())
        {
            GameObject recipePrefabClone = Instantiate(GameManager.Instance.recipePrefab, ordersLeftContent);
            recipePrefabClone.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            recipePrefabClone.GetComponent<RecipeInfo>().recipe = order.GetComponent<RecipeInfo>().recipe;
            recipePrefabClone.GetComponent<RecipeInfo>().orderedBy = order.GetComponent<RecipeInfo>().orderedBy;
            recipePrefabClone.GetComponent<RecipeInfo>().daysLeft = order.GetComponent<RecipeInfo>().daysLeft;
            recipePrefabClone.GetComponent<RecipeInfo>().goldOffered = order.GetComponent<RecipeInfo>().goldOffered;
            recipePrefabClone.GetComponent<RecipeInfo>().customerItemId = order.GetComponent<RecipeInfo>().customerItemId;
            recipePrefabClone.GetComponent<ScrollItemDragForwarder>().enabled = true;
            recipePrefabClone.GetComponent<ScrollItemDragForwarder>().scrollRect = ordersLeftScrollView.GetComponent<ScrollRect>();
        }
        ordersLeftScrollView.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0f;
    }

    void DisplayOrdersExpired()
    {
        ordersExpiredText.SetActive(true);
        ordersExpiredScrollView.SetActive(true);

        // Unlike the other two sections, expired orders are shown in GameManager's list order,
        // unsorted.
        foreach (GameObject order in GameManager.Instance.ordersExpiredToday)
        {
            GameObject recipePrefabClone = Instantiate(GameManager.Instance.recipePrefab, ordersExpiredContent);
            recipePrefabClone.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            recipePrefabClone.GetComponent<RecipeInfo>().recipe = order.GetComponent<RecipeInfo>().recipe;
            recipePrefabClone.GetComponent<RecipeInfo>().orderedBy = order.GetComponent<RecipeInfo>().orderedBy;
            recipePrefabClone.GetComponent<RecipeInfo>().daysLeft = order.GetComponent<RecipeInfo>().daysLeft;
            recipePrefabClone.GetComponent<RecipeInfo>().goldOffered = order.GetComponent<RecipeInfo>().goldOffered;
            recipePrefabClone.GetComponent<RecipeInfo>().customerItemId = order.GetComponent<RecipeInfo>().customerItemId;
            recipePrefabClone.GetComponent<ScrollItemDragForwarder>().enabled = true;
            recipePrefabClone.GetComponent<ScrollItemDragForwarder>().scrollRect = ordersExpiredScrollView.GetComponent<ScrollRect>();
        }
        ordersExpiredScrollView.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0f;
    }

    /// <summary>
    /// Fades the parent's CanvasGroup to 0 over 0.25 seconds and destroys the parent only once the
    /// tween completes, so the panel stays on screen until the fade ends. The parent must carry a
    /// CanvasGroup.
    /// </summary>
    public void CloseEndDayPanel()
    {
        LeanTween.alphaCanvas(this.transform.parent.gameObject.GetComponent<CanvasGroup>(), 0f, 0.25f)
        .setOnComplete(() =>
        {
            Destroy(transform.parent.gameObject);
        });
    }
}
