/*
 * Shows only the inventory ingredient objects whose IngredientInfo type equals currentTab,
 * highlights the matching tab button and scrolls the list back to its top. SetCurrentTab only
 * stores the tab and plays a page sound, so FilterByType, which reads currentTab, has to run after
 * it for the view to change.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryCategorizer : MonoBehaviour
{
    public string currentTab;

    public Button plantButton;
    public Button mineralButton;
    public Button oddityButton;

    public ScrollRect scrollView;

    // Funktion zum Filtern der Gegenstände nach Typen
    public void FilterByType()
    {
        foreach (var item in GameManager.Instance.ingredientsInInventory)
        {
            ScrollItemDragForwarder ingredientDragforwarder = item.GetComponent<ScrollItemDragForwarder>();

            // Matching is exact string equality, so a tab with other casing or spacing hides every
            // item.
            if (item.GetComponent<IngredientInfo>().type != currentTab)
            {
                // Zero scale hides the item, and ignoreLayout takes it out of the layout group so
                // hidden items leave no gaps.
                item.transform.localScale = Vector3.zero;
                item.GetComponent<LayoutElement>().ignoreLayout = true;
            }
            else
            {
                item.transform.localScale = Vector3.one;
                item.GetComponent<LayoutElement>().ignoreLayout = false;
            }

            // Every item, shown or hidden, gets its drag forwarder enabled and pointed at this
            // scroll view.
            ingredientDragforwarder.enabled = true;
            item.GetComponent<ScrollItemDragForwarder>().scrollRect = scrollView;
        }

        // All three buttons are reset first so only the current tab keeps the selected colour; a
        // tab other than the three leaves none highlighted.
        plantButton.GetComponent<Image>().color = plantButton.colors.normalColor;
        mineralButton.GetComponent<Image>().color = mineralButton.colors.normalColor;
        oddityButton.GetComponent<Image>().color = oddityButton.colors.normalColor;

        if (currentTab == "Plant")
        {
            plantButton.GetComponent<Image>().color = plantButton.colors.selectedColor;
        } else if (currentTab == "Mineral")
        {
            mineralButton.GetComponent<Image>().color = mineralButton.colors.selectedColor;
        } else if (currentTab == "Oddity")
        {
            oddityButton.GetComponent<Image>().color = oddityButton.colors.selectedColor;
        }

        // Sets the local y of the scroll view's first child's first child to 0, keeping x, so the
        // list starts at its top after filtering.
        scrollView.transform.GetChild(0).GetChild(0).localPosition = new Vector2(scrollView.transform.GetChild(0).GetChild(0).localPosition.x, 0);
    }

    public void SetCurrentTab(string currentType)
    {
        currentTab = currentType;

        if (currentTab == "Plant")
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("OrdersTurnPage1").GetComponent<AudioSource>());
        } else
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("OrdersTurnPage2").GetComponent<AudioSource>());

        }
    }
}
