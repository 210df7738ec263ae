/*
 * Opens an ingredient selection panel filled with the player's oddity ingredients when this box is
 * clicked. Which panel opens depends on whether an enchantment minigame instance exists in the
 * scene: if it does, the vertically scrollable variant opens, otherwise the grid variant. Both
 * open paths play the same sound, enable the click detector panel and give it the new panel, fade
 * the panel in and bring it to the front. They then copy every inventory ingredient of type
 * "Oddity" into it, unless the tutorial manager is enabled, in which case the panel stays empty.
 * While a poison cleaning minigame is open, the grid path shows only one named oddity, chosen by
 * the selected recipe's type.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OdditiesBox : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private GameObject ingredientSelectionPanelPrefab;
    [SerializeField] private GameObject ingredientSelectionPanelVerticalPrefab;
    public GameObject clickDetectorPanel;

    /// <summary>
    /// Lookups by clone name stand in for open/closed state, so a panel opens only when no instance
    /// of that prefab exists yet and the game manager allows it. The first branch needs the
    /// enchantment minigame to be absent and the second needs it present, so at most one panel
    /// opens per click. If the matching panel is already open, the click does nothing.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (GameObject.Find("IngredientSelectionPanel(Clone)") == null && GameManager.Instance.canOpenIngredientSelectionPanel)
        {
            if(GameObject.Find("Enchantment Minigame(Clone)") == null)
            {
                OpenIngredientSelectionPanel();
                return;
            }
        }
        if (GameObject.Find("IngredientSelectionPanelVerticallyScrollableVariant(Clone)") == null && GameManager.Instance.canOpenIngredientSelectionPanel)
        {
            if(GameObject.Find("Enchantment Minigame(Clone)") != null)
            {
                OpenVerticalIngredientSelectionPanel();
                return;
            }
        }
    }

    void OpenVerticalIngredientSelectionPanel()
    {
        // The sound source is found by name under the scene's Audio object each time, so both
        // objects must exist when the panel opens.
        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Bowl(Left)Open").GetComponent<AudioSource>());
        clickDetectorPanel.SetActive(true);
        GameObject currentPanel = Instantiate(ingredientSelectionPanelVerticalPrefab, GameObject.Find("CraftingStation").transform);
        // The click detector panel receives the panel just created, so it holds a reference to
        // whichever variant is currently open.
        clickDetectorPanel.GetComponent<ClickDetectorPanel>().currentPanel = currentPanel;
        // Alpha is zeroed before the tween so the fade runs from fully transparent to opaque over
        // 0.25 seconds instead of starting visible.
        currentPanel.GetComponent<CanvasGroup>().alpha = 0;   
        LeanTween.alphaCanvas(currentPanel.GetComponent<CanvasGroup>(), 1f, 0.25f);
        // Moving the panel to last sibling draws it above the other children of CraftingStation.
        currentPanel.transform.SetAsLastSibling();

        // The Where query is lazy, so the type filter runs only when the loop enumerates it,
        // against the inventory as it stands at that moment.
        var oddities = GameManager.Instance.ingredientsInInventory
         .Where(ingredient => ingredient.GetComponent<IngredientInfo>().type == "Oddity");

        if (!GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            foreach (var oddity in oddities)
            {
                // Copies go four child levels deep into the vertical prefab, so this path depends
                // on that nesting; the grid variant uses its first child directly.
                GameObject newIngredient = Instantiate(GameManager.Instance.ingredientPrefab, currentPanel.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0));
                // Each copy takes the source's ingredient and amount, then refreshes its amount
                // text so the label matches the copied count.
                newIngredient.GetComponent<IngredientInfo>().ingredient = oddity.GetComponent<IngredientInfo>().ingredient;
                newIngredient.GetComponent<IngredientInfo>().ingredientAmount = oddity.GetComponent<IngredientInfo>().ingredientAmount;
                newIngredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
            }
        }
    }

    void OpenIngredientSelectionPanel()
    {
        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Bowl(Left)Open").GetComponent<AudioSource>());
        clickDetectorPanel.SetActive(true);
        GameObject currentPanel = Instantiate(ingredientSelectionPanelPrefab, GameObject.Find("CraftingStation").transform);
        clickDetectorPanel.GetComponent<ClickDetectorPanel>().currentPanel = currentPanel;
        currentPanel.GetComponent<CanvasGroup>().alpha = 0;
        LeanTween.alphaCanvas(currentPanel.GetComponent<CanvasGroup>(), 1f, 0.25f);
        currentPanel.transform.SetAsLastSibling();

        var oddities = GameManager.Instance.ingredientsInInventory
        .Where(ingredient => ingredient.GetComponent<IngredientInfo>().type == "Oddity");

        if (!GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
        {
            if (GameObject.Find("PoisonCleaningMinigame(Clone)") != null)
            {
                // A "Cleanse" recipe shows only oddities named "FAIRY DUST", and any other recipe
                // type shows only "IMP FUR". If the inventory holds neither, the panel stays
                // empty.
                if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Cleanse")
                {
                    foreach (GameObject oddity in oddities.Where(oddity => oddity.GetComponent<IngredientInfo>().ingredient.Name == "FAIRY DUST")) {
                        GameObject newIngredient = Instantiate(GameManager.Instance.ingredientPrefab, currentPanel.transform.GetChild(0));
                        newIngredient.GetComponent<IngredientInfo>().ingredient = oddity.GetComponent<IngredientInfo>().ingredient;
                        newIngredient.GetComponent<IngredientInfo>().ingredientAmount = oddity.GetComponent<IngredientInfo>().ingredientAmount;
                        newIngredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
                    }
                }
                else {
                    foreach (GameObject oddity in oddities.Where(oddity => oddity.GetComponent<IngredientInfo>().ingredient.Name == "IMP FUR"))
                    {
                        GameObject newIngredient = Instantiate(GameManager.Instance.ingredientPrefab, currentPanel.transform.GetChild(0));
                        newIngredient.GetComponent<IngredientInfo>().ingredient = oddity.GetComponent<IngredientInfo>().ingredient;
                        newIngredient.GetComponent<IngredientInfo>().ingredientAmount = oddity.GetComponent<IngredientInfo>().ingredientAmount;
                        newIngredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
                    }
                }

                // Negative left and right padding (-100 and -80) are applied only in the poison
                // cleaning case, after the filtered items are added, and widen the grid's content
                // area past its own edges.
                currentPanel.transform.GetChild(0).GetComponent<GridLayoutGroup>().padding.left = -100;
                currentPanel.transform.GetChild(0).GetComponent<GridLayoutGroup>().padding.right = -80;

            }
            else
            {
                foreach (var oddity in oddities)
                {
                    GameObject newIngredient = Instantiate(GameManager.Instance.ingredientPrefab, currentPanel.transform.GetChild(0));
                    newIngredient.GetComponent<IngredientInfo>().ingredient = oddity.GetComponent<IngredientInfo>().ingredient;
                    newIngredient.GetComponent<IngredientInfo>().ingredientAmount = oddity.GetComponent<IngredientInfo>().ingredientAmount;
                    newIngredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
                }
            }
        }       
    }
}
