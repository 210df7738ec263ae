/*
 * Opens an ingredient selection panel under CraftingStation when the minerals box is clicked. The
 * standard panel is used when no Enchantment Minigame is active, and the vertically scrollable
 * variant while one is. Both open only while canOpenIngredientSelectionPanel is true. Each opening
 * plays a bowl sound, activates the click detector panel and stores the new panel as its
 * currentPanel. The panel then fades in over 0.25 s and is filled with copies of the inventory's
 * Mineral ingredients.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;

public class MineralsBox : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private GameObject ingredientSelectionPanelPrefab;
    [SerializeField] private GameObject ingredientSelectionPanelVerticalPrefab;

    public GameObject clickDetectorPanel;

    public void OnPointerClick(PointerEventData eventData)
    {
        // The standard path returns after opening, so the vertical panel check cannot also run on
        // the same click.
        if (GameObject.Find("IngredientSelectionPanel(Clone)") == null && GameManager.Instance.canOpenIngredientSelectionPanel)
        {
            if (GameObject.Find("Enchantment Minigame(Clone)") == null)
            {
                if (GameObject.Find("Arrow(Clone)"))
                {
                    GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                }
                OpenIngredientSelectionPanel();
                return;
            }
        }

        // Control reaches here when the standard panel already exists, when opening is blocked, or
        // when a minigame is active; only the last case can open the vertical panel.
        if (GameObject.Find("IngredientSelectionPanelVerticallyScrollableVariant(Clone)") == null && GameManager.Instance.canOpenIngredientSelectionPanel)
        {
            if (GameObject.Find("Enchantment Minigame(Clone)") != null)
            {
                OpenVerticalIngredientSelectionPanel();
            }
        }
    }

    private void OpenVerticalIngredientSelectionPanel()
    {
        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Bowl(Right)Open").GetComponent<AudioSource>());
        // The click detector panel is activated and given the new instance before the fade starts,
        // so it refers to the panel from its first frame.
        clickDetectorPanel.SetActive(true);
        var ingredientSelectionPanelInstance = Instantiate(ingredientSelectionPanelVerticalPrefab, GameObject.Find("CraftingStation").transform);
        clickDetectorPanel.GetComponent<ClickDetectorPanel>().currentPanel = ingredientSelectionPanelInstance;
        ingredientSelectionPanelInstance.GetComponent<CanvasGroup>().alpha = 0;
        LeanTween.alphaCanvas(ingredientSelectionPanelInstance.GetComponent<CanvasGroup>(), 1, 0.25f);
        ingredientSelectionPanelInstance.transform.SetAsLastSibling();

        // The query is lazy and runs during the foreach below; it keeps only entries whose type is
        // exactly "Mineral".
        var minerals = GameManager.Instance.ingredientsInInventory.Where(ingredient => ingredient.GetComponent<IngredientInfo>().type == "Mineral");
        // hasSeenTutorial holds whether the TutorialManager is enabled. The list is filled only
        // when it is disabled, so in the vertical variant an enabled TutorialManager leaves the
        // panel empty.
        var hasSeenTutorial = GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled;
        if (!hasSeenTutorial)
        {
            foreach (var mineral in minerals)
            {
                // Items go under the first child four levels down in the vertical prefab, but
                // directly under the first child in the standard prefab, so each prefab's
                // hierarchy must match its path.
                var item = Instantiate(GameManager.Instance.ingredientPrefab, ingredientSelectionPanelInstance.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0));
                // Each copy takes the source's ingredient and amount and then refreshes its amount
                // text; the inventory entry itself is not changed.
                item.GetComponent<IngredientInfo>().ingredient = mineral.GetComponent<IngredientInfo>().ingredient;
                item.GetComponent<IngredientInfo>().ingredientAmount = mineral.GetComponent<IngredientInfo>().ingredientAmount;
                item.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
            }
        }
    }

        private void OpenIngredientSelectionPanel()
    {
        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Bowl(Right)Open").GetComponent<AudioSource>());
        clickDetectorPanel.SetActive(true);
        var ingredientSelectionPanelInstance = Instantiate(ingredientSelectionPanelPrefab, GameObject.Find("CraftingStation").transform);
        clickDetectorPanel.GetComponent<ClickDetectorPanel>().currentPanel = ingredientSelectionPanelInstance;
        ingredientSelectionPanelInstance.GetComponent<CanvasGroup>().alpha = 0;
        LeanTween.alphaCanvas(ingredientSelectionPanelInstance.GetComponent<CanvasGroup>(), 1, 0.25f);
        ingredientSelectionPanelInstance.transform.SetAsLastSibling();

        var minerals = GameManager.Instance.ingredientsInInventory.Where(ingredient => ingredient.GetComponent<IngredientInfo>().type == "Mineral");
        var hasSeenTutorial = GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled;
        if (!hasSeenTutorial)
        {
            foreach (var mineral in minerals)
            {
                var item = Instantiate(GameManager.Instance.ingredientPrefab, ingredientSelectionPanelInstance.transform.GetChild(0));
                item.GetComponent<IngredientInfo>().ingredient = mineral.GetComponent<IngredientInfo>().ingredient;
                item.GetComponent<IngredientInfo>().ingredientAmount = mineral.GetComponent<IngredientInfo>().ingredientAmount;
                item.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
            }
        }
        else
        {
            // With the TutorialManager enabled, only minerals whose ingredientName is exactly
            // "SILVER" are listed.
            foreach (var mineral in minerals)
            {
                if (mineral.GetComponent<IngredientInfo>().ingredientName == "SILVER")
                {
                    var item = Instantiate(GameManager.Instance.ingredientPrefab, ingredientSelectionPanelInstance.transform.GetChild(0));
                    item.GetComponent<IngredientInfo>().ingredient = mineral.GetComponent<IngredientInfo>().ingredient;
                    item.GetComponent<IngredientInfo>().ingredientAmount = mineral.GetComponent<IngredientInfo>().ingredientAmount;
                    item.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
                }
            }
        }
    }
}
