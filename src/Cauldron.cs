/*
 * Clicking the cauldron opens a recipe selection panel when none exists, first removing any guide
 * arrow and fading out the cauldron alert. No panel opens while a potion is brewing. A new panel
 * is parented to the crafting station, handed to the click detector, faded in on top of its
 * siblings, and set to list potions.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Cauldron : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private GameObject recipeSelectionPanelPrefab;

    public GameObject clickDetector;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (GameObject.Find("RecipeSelectionPanel(Clone)") == null)
        {
            if (GameObject.Find("Arrow(Clone)") != null)
            {
                GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            }

            OpenRecipeSelectionPanel();
        }
    }

    private void OpenRecipeSelectionPanel()
    {
        GameObject alertCauldron = GameObject.Find("AlertCauldron");
        // The alert is fading out and will be deactivated, and after that GameObject.Find no
        // longer returns it.
        if (alertCauldron != null)
        {
            LeanTween.alphaCanvas(alertCauldron.GetComponent<CanvasGroup>(), 0f, 0.25f)
                .setOnComplete(() => { alertCauldron.SetActive(false); });
        }

        if (GameObject.Find("RecipeSelectionPanel(Clone)") == null)
        {
            // While a potion is brewing, a click still hides the alert but opens no panel.
            if (!GameManager.Instance.isBrewingPotion)
            {
                GameAudioManager.instance.Play(
                    GameObject.Find("Audio").transform.Find("CauldronOpen").GetComponent<AudioSource>());

                var recipeSelectionPanel = Instantiate(recipeSelectionPanelPrefab, GameObject.Find("CraftingStation").transform);
                clickDetector.SetActive(true);
                // The click detector is activated and given this panel as its current panel.
                clickDetector.GetComponent<ClickDetectorPanel>().currentPanel = recipeSelectionPanel;
                // Setting alpha to 0 before tweening to 1 gives a 0.25 s fade-in, and moving the
                // panel to the end of its siblings draws it above them.
                recipeSelectionPanel.GetComponent<CanvasGroup>().alpha = 0f;
                recipeSelectionPanel.transform.SetAsLastSibling();
                LeanTween.alphaCanvas(recipeSelectionPanel.GetComponent<CanvasGroup>(), 1f, 0.25f);
                // The RecipeSelectionPanel component sits on the panel's first child, and this
                // sets it to potion recipes.
                recipeSelectionPanel.transform.GetChild(0).GetComponent<RecipeSelectionPanel>().recipeType = "Potion";
            }
        }
    }
}
