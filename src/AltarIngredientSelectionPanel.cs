/*
 * Builds the altar's ingredient picker and filters it by tab. Start restores the tab saved on
 * GameManager, falling back to "Plant" when it is empty, creates one list item per inventory entry
 * under ingredientsContent, and then runs FilterByType on a later frame through a 0.01 s delayed
 * call. SetCurrentTab only stores the tab and plays a page-turn sound, so FilterByType must run
 * after it before the list or the buttons change. ClosePanel fades the parent canvas group over
 * 0.25 s and then destroys the parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class AltarIngredientSelectionPanel : MonoBehaviour
{
    public Transform ingredientsContent;
    public string currentTab;
    public Button plantButton;
    public Button mineralButton;
    public Button oddityButton;
    public ScrollRect scrollView;

    public void FilterByType()
    {
        foreach (Transform ingredient in ingredientsContent)
        {
            // An item whose type differs from currentTab gets zero scale and ignoreLayout set, so
            // it is invisible and the layout group leaves no gap for it.
            if (ingredient.GetComponent<IngredientInfo>().type != currentTab)
            {
                ingredient.transform.localScale = Vector3.zero;
                ingredient.GetComponent<LayoutElement>().ignoreLayout = true;
            }
            else
            {
                ingredient.transform.localScale = Vector3.one;
                ingredient.GetComponent<LayoutElement>().ignoreLayout = false;
            }
            // This runs for every item, shown or hidden, so drags on any item reach the scroll
            // view.
            ingredient.GetComponent<ScrollItemDragForwarder>().enabled = true;
            ingredient.GetComponent<ScrollItemDragForwarder>().scrollRect = scrollView;
        }
        // All three buttons are reset to their normal color before one is highlighted, so a tab
        // other than the three names leaves no button highlighted.
        plantButton.GetComponent<Image>().color = plantButton.colors.normalColor;
        mineralButton.GetComponent<Image>().color = mineralButton.colors.normalColor;
        oddityButton.GetComponent<Image>().color = oddityButton.colors.normalColor;
        if (currentTab == "Plant")
        {
            plantButton.GetComponent<Image>().color = plantButton.colors.selectedColor;
        } else if (currentTab == "Mineral")
        {
            mineralButton.GetComponent<Image>().color = mineralButton.colors.selectedColor;
        }
        else if (currentTab == "Oddity")
        {
            oddityButton.GetComponent<Image>().color = oddityButton.colors.selectedColor;
        }
        // Saving the tab here lets the next Start reopen the panel on the same tab.
        GameManager.Instance.currentAltarIngredientSelectionPanelTab = currentTab;
        // Sets the content's local y (first grandchild of the scroll view) to 0 and keeps x,
        // scrolling the list back to the top after each filter.
        scrollView.transform.GetChild(0).GetChild(0).localPosition = new Vector2(scrollView.transform.GetChild(0).GetChild(0).localPosition.x, 0);
    }

    public void SetCurrentTab(string currentType)
    {
        currentTab = currentType;
        if (currentTab == "Plant")
        {
            // "Plant" plays the first page sound, and every other tab plays the second.
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("OrdersTurnPage1").GetComponent<AudioSource>());
        }
        else
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("OrdersTurnPage2").GetComponent<AudioSource>());
        }
    }

    void Start()
    {
        SetCurrentTab(GameManager.Instance.currentAltarIngredientSelectionPanelTab);
        if (currentTab == string.Empty)
        {
            SetCurrentTab("Plant");
        }
        
        ListIngredients();
        LeanTween.delayedCall(0.01f, () =>
        {
            FilterByType();
        });
    }

    public void ClosePanel()
    {
        LeanTween.alphaCanvas(transform.parent.gameObject.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
        {
            Destroy(transform.parent.gameObject);
            // After the panel is destroyed, the object named "ClickDetectorPanel" is deactivated
            // only if it can be found.
            if (GameObject.Find("ClickDetectorPanel") != null)
            {
                GameObject.Find("ClickDetectorPanel").SetActive(false);
            }
        });
    }

    public void ListIngredients()
    {
        foreach (var ingredient in GameManager.Instance.ingredientsInInventory)
        {
            // Each inventory entry becomes one new item that copies its ingredient and amount,
            // refreshes its amount text and has its scale set to one.
            var instantiatedIngredient = Instantiate(GameManager.Instance.ingredientPrefab, ingredientsContent);
            instantiatedIngredient.GetComponent<IngredientInfo>().ingredient = ingredient.GetComponent<IngredientInfo>().ingredient;
            instantiatedIngredient.GetComponent<IngredientInfo>().ingredientAmount = ingredient.GetComponent<IngredientInfo>().ingredientAmount;
            instantiatedIngredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
            instantiatedIngredient.transform.localScale = Vector3.one;
        }
    }
}
