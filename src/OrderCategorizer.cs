/*
 * Shows one of two views of the active orders list: orders still being worked on, or orders ready
 * to deliver. SetCurrentTab stores the tab name and plays a page-turn sound. FilterByType reads
 * that name, so the tab has to be set before filtering. Filtering first orders the entries by days
 * left, then hides the entries that don't match the tab, highlights the matching tab button and
 * scrolls the list back to the top.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class OrderCategorizer : MonoBehaviour
{
    public string currentTab;
    public ScrollRect scrollView;
    public Button orderButton;
    public Button deliverablesButton;
    public void FilterByType()
    {
        // Sorting runs first so the sibling order is in place before the layout is rebuilt around
        // the visible entries.
        SortByDaysLeft();
        foreach (var order in GameManager.Instance.activeOrders)
        {
            if(currentTab == "ORDER")
            {
                if (order.GetComponent<RecipeInfo>().isReady)
                {
                    // Scaling to zero hides the entry, and ignoreLayout also removes its slot so
                    // the visible entries close up without gaps. The object stays active
                    // throughout.
                    order.transform.localScale = Vector3.zero;
                    order.GetComponent<LayoutElement>().ignoreLayout = true;
                }
                else
                {
                    order.transform.localScale = Vector3.one;
                    order.GetComponent<LayoutElement>().ignoreLayout = false;
                    // The order indicator is shown on entries in the ORDER tab and hidden in the
                    // DELIVERABLE tab.
                    order.transform.Find("OrderIndicator").gameObject.SetActive(true);
                }
            }
            else if(currentTab == "DELIVERABLE")
            {
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("OrdersTurnPage2").GetComponent<AudioSource>());
                if (!order.GetComponent<RecipeInfo>().isReady)
                {
                    order.transform.localScale = Vector3.zero;
                    order.GetComponent<LayoutElement>().ignoreLayout = true;
                }
                else
                {
                    order.transform.localScale = Vector3.one;
                    order.GetComponent<LayoutElement>().ignoreLayout = false;
                    order.transform.Find("OrderIndicator").gameObject.SetActive(false);
                }
            }
            // Every order, whether shown or hidden, gets its drag forwarder enabled and pointed at
            // this scroll view.
            order.GetComponent<ScrollItemDragForwarder>().enabled = true;
            order.GetComponent<ScrollItemDragForwarder>().scrollRect = scrollView;
        }

        // Resetting everything
        orderButton.GetComponent<Image>().color = orderButton.colors.normalColor;
        // Both buttons are reset to their normal color before one is marked selected. A tab value
        // other than ORDER or DELIVERABLE leaves both buttons at normal.
        deliverablesButton.GetComponent<Image>().color = deliverablesButton.colors.normalColor;
        if (currentTab == "ORDER")
        {
            orderButton.GetComponent<Image>().color = orderButton.colors.selectedColor;
        }
        else if (currentTab == "DELIVERABLE")
        {
            deliverablesButton.GetComponent<Image>().color = deliverablesButton.colors.selectedColor;
        }
        // Setting the content's local y to 0 keeps x unchanged and returns the list to its top
        // position.
        scrollView.transform.GetChild(0).GetChild(0).localPosition = new Vector2(scrollView.transform.GetChild(0).GetChild(0).localPosition.x, 0);
    }

    void SortByDaysLeft()
    {
        // For example, orders with daysLeft 3, 1 and 2 get sibling indices 2, 0 and 1, so the most
        // urgent order comes first. OrderBy is stable, so ties keep their list order.
        var sortedOrders = GameManager.Instance.activeOrders.OrderBy(order => order.GetComponent<RecipeInfo>().daysLeft).ToList();

        for (int i = 0; i < sortedOrders.Count; i++)
        {
            sortedOrders[i].transform.SetSiblingIndex(i);
        }
    }

    public void SetCurrentTab(string currentType)
    {
        currentTab = currentType;
        // Any value other than "ORDER" plays the second page-turn sound.
        if(currentTab == "ORDER")
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("OrdersTurnPage1").GetComponent<AudioSource>());
        } else
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("OrdersTurnPage2").GetComponent<AudioSource>());
        }
    }

}
