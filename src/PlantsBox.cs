/*
 * Clicking the plants box opens an ingredient selection panel that lists the plant-type
 * ingredients in the inventory. The standard panel opens when no enchantment minigame exists, and
 * the vertically scrollable one opens while it does. Neither opens if its own clone already exists
 * or the game manager's canOpenIngredientSelectionPanel is false. Both open paths play the same
 * sound, activate clickDetectorPanel and give it the new panel, fade the panel in, and fill it
 * with copies of the inventory plants. During the tutorial the vertical panel stays empty and the
 * standard panel shows only the rose.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.EventSystems;

public class PlantsBox : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private GameObject ingredientSelectionPanelPrefab;
    [SerializeField]
    private GameObject ingredientSelectionPanelVerticalPrefab;

    /// <summary>
    /// Activated on every open and given the new panel as its currentPanel.
    /// </summary>
    public GameObject clickDetectorPanel;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Unity appends "(Clone)" to instantiated names, so these Find calls test whether an
        // instance of a prefab with that name is open.
        if (GameObject.Find("IngredientSelectionPanel(Clone)") == null && GameManager.Instance.canOpenIngredientSelectionPanel == true && GameObject.Find("Enchantment Minigame(Clone)") == null)
        {
            // Any Arrow clone fades out when the standard panel opens.
            if (GameObject.Find("Arrow(Clone)") != null)
            {
                GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            }

            OpenIngredientSelectionPanel();
        }
        else if (GameObject.Find("IngredientSelectionPanelVerticallyScrollableVariant(Clone)") == null && GameManager.Instance.canOpenIngredientSelectionPanel == true && GameObject.Find("Enchantment Minigame(Clone)") != null)
        {
            OpenVerticalIngredientSelectionPanel();
        }
    }

    void OpenVerticalIngredientSelectionPanel()
    {
        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Bowl(Top)Open").GetComponent<AudioSource>());

        // Activated before the panel is created.
        clickDetectorPanel.SetActive(true);

        // Parented to CraftingStation and moved to its last sibling below, so the panel is drawn
        // above the station.
        GameObject instantiatedPanel = Instantiate(ingredientSelectionPanelVerticalPrefab, GameObject.Find("CraftingStation").transform);
        clickDetectorPanel.GetComponent<ClickDetectorPanel>().currentPanel = instantiatedPanel;

        instantiatedPanel.GetComponent<CanvasGroup>().alpha = 0f;
        LeanTween.alphaCanvas(instantiatedPanel.GetComponent<CanvasGroup>(), 1f, 0.25f);

        instantiatedPanel.transform.SetAsLastSibling();

        // Where is lazy, so the "Plant" filter is applied when the loop iterates; the type test is
        // an exact string match.
        var plantsInInventory = GameManager.Instance.ingredientsInInventory.Where(ingredient => ingredient.GetComponent<IngredientInfo>().type == "Plant");

        // During the tutorial this vertical panel is left empty.
        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled == false)
        {
            foreach (var ingredient in plantsInInventory)
            {
                // Copies go four GetChild(0) levels deep, into the scroll content; the prefab must
                // keep that nesting for Instantiate to receive a valid parent.
                GameObject newIngredient = Instantiate(GameManager.Instance.ingredientPrefab, instantiatedPanel.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0));

                // Each copy takes the source's ingredient data and amount, and
                // UpdateIngredientAmountText then shows that amount.
                newIngredient.GetComponent<IngredientInfo>().ingredient = ingredient.GetComponent<IngredientInfo>().ingredient;
                newIngredient.GetComponent<IngredientInfo>().ingredientAmount = ingredient.GetComponent<IngredientInfo>().ingredientAmount;

                newIngredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
            }
        }
    }

    void OpenIngredientSelectionPanel()
    {
        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Bowl(Top)Open").GetComponent<AudioSource>());

        clickDetectorPanel.SetActive(true);

        GameObject instantiatedPanel = Instantiate(ingredientSelectionPanelPrefab, GameObject.Find("CraftingStation").transform);
        clickDetectorPanel.GetComponent<ClickDetectorPanel>().currentPanel = instantiatedPanel;

        instantiatedPanel.GetComponent<CanvasGroup>().alpha = 0f;
        LeanTween.alphaCanvas(instantiatedPanel.GetComponent<CanvasGroup>(), 1f, 0.25f);

        instantiatedPanel.transform.SetAsLastSibling();

        var plantsInInventory = GameManager.Instance.ingredientsInInventory.Where(ingredient => ingredient.GetComponent<IngredientInfo>().type == "Plant");

        if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled == false)
        {
            foreach (var ingredient in plantsInInventory)
            {
                // In this panel the copies go straight under the panel's first child.
                GameObject newIngredient = Instantiate(GameManager.Instance.ingredientPrefab, instantiatedPanel.transform.GetChild(0));

                newIngredient.GetComponent<IngredientInfo>().ingredient = ingredient.GetComponent<IngredientInfo>().ingredient;
                newIngredient.GetComponent<IngredientInfo>().ingredientAmount = ingredient.GetComponent<IngredientInfo>().ingredientAmount;

                newIngredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
            }
        }
        else
        {
            foreach (var ingredient in plantsInInventory)
            {
                // The tutorial lists only the entry whose ingredientName is exactly "ROSE"; the
                // match is case-sensitive.
                if (ingredient.GetComponent<IngredientInfo>().ingredientName == "ROSE")
                {
                    GameObject newIngredient = Instantiate(GameManager.Instance.ingredientPrefab, instantiatedPanel.transform.GetChild(0));

                    newIngredient.GetComponent<IngredientInfo>().ingredient = ingredient.GetComponent<IngredientInfo>().ingredient;
                    newIngredient.GetComponent<IngredientInfo>().ingredientAmount = ingredient.GetComponent<IngredientInfo>().ingredientAmount;

                    newIngredient.GetComponent<IngredientInfo>().UpdateIngredientAmountText();
                }
            }
        }
    }
}
