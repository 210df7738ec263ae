/*
 * Clicking the circle opens the recipe selection panel for charm orders, or shows a short floating
 * message when the demo blocks it or no suitable order exists. Hovering shows the first child and
 * hides the third. OpenRecipeSelectionPanel and OpenSpellTracingMinigame both refuse to open while
 * a copy of their panel exists or a potion is brewing, and register the new panel with
 * clickDetector. The spell-tracing panel gets its candle minigame and star rating only after its
 * own fade-in finishes.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class MagicCircle : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private GameObject minigamePanelPrefab;
    [SerializeField] private GameObject spellPrefab;
    [SerializeField] private GameObject spellTracerPrefab;
    [SerializeField] private GameObject candleMinigamePrefab;
    [SerializeField] private GameObject recipeSelectionPanelPrefab;

    public GameObject clickDetector;

    public void OnPointerClick(PointerEventData eventData)
    {
        // In a demo while brewing, the demo message is skipped and the order check below runs
        // instead.
        if (DemoManager.instance.IsDemo() && !GameManager.Instance.isBrewingPotion)
        {
            GameObject candleMinigameIsLockedIndicator = Instantiate(GameManager.Instance.lockedInDemoIndicatorPrefab, GameObject.Find("CandleMinigameIsLockedMessageSpawnPoint").transform);
            // Starting at alpha 0 and showing it after 0.1 s keeps it hidden for its first frames.
            candleMinigameIsLockedIndicator.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.delayedCall(0.1f, () =>
            {
                candleMinigameIsLockedIndicator.GetComponent<CanvasGroup>().alpha = 1;
            });

            candleMinigameIsLockedIndicator.GetComponent<TMP_Text>().text = "Curses & enchantments are not available in demo!";
            // Floats up to local y 3 over 0.6 s, then fades and destroys itself.
            LeanTween.moveLocalY(candleMinigameIsLockedIndicator, 3, 0.6f).setOnComplete(() =>
            {
                candleMinigameIsLockedIndicator.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });
        }
        else if (GameManager.Instance.activeOrders.Where(order => { return !order.GetComponent<RecipeInfo>().isReady && (order.GetComponent<RecipeInfo>().recipe.Type == "Charm" || order.GetComponent<RecipeInfo>().recipe.Type == "Curse") && order.GetComponent<RecipeInfo>().daysLeft != 0; }).Count() == 0)
        {
            // Reached when no active order is an unfinished Charm or Curse with daysLeft not equal
            // to 0; the message reuses the demo indicator prefab.
            GameObject noOrdersAvailableMessage = Instantiate(GameManager.Instance.lockedInDemoIndicatorPrefab, GameObject.Find("MagicCircleRepSpot").transform);
            noOrdersAvailableMessage.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.delayedCall(0.1f, () =>
            {
            noOrdersAvailableMessage.GetComponent<CanvasGroup>().alpha = 1;
            });

            noOrdersAvailableMessage.GetComponent<TMP_Text>().text = "No orders available";
            LeanTween.moveLocalY(noOrdersAvailableMessage, 3, 0.6f).setOnComplete(() =>
            {
            noOrdersAvailableMessage.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });
        }
        else
        {
            // While the tutorial manager is enabled, a click that passes both checks does nothing.
            if (!GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
            {
                OpenRecipeSelectionPanel();
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Only children 0 and 2 swap, so the object needs at least three children.
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(2).gameObject.SetActive(false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(true);
    }

    public void OpenSpellTracingMinigame()
    {
        // The duplicate check uses the instantiated name, so only one panel exists at a time.
        if (GameObject.Find("MinigamePanel(Clone)") == null && !GameManager.Instance.isBrewingPotion) {
            GameObject minigamePanel = Instantiate(minigamePanelPrefab, GameObject.Find("CraftingStation").transform);
            clickDetector.SetActive(true);
            clickDetector.GetComponent<ClickDetectorPanel>().currentPanel = minigamePanel;
            minigamePanel.GetComponent<CanvasGroup>().alpha = 0;
            minigamePanel.transform.SetAsLastSibling();
            LeanTween.alphaCanvas(minigamePanel.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
            {
                // Created under the panel's first child once the panel is fully visible, then
                // faded in.
                GameObject candleMinigame = Instantiate(candleMinigamePrefab, minigamePanel.transform.GetChild(0));
                candleMinigame.GetComponent<CanvasGroup>().alpha = 0;
                candleMinigame.transform.SetAsLastSibling();                
                LeanTween.alphaCanvas(candleMinigame.GetComponent<CanvasGroup>(), 1, 0.25f);

                GameObject instantiatedStarRating = Instantiate(GameManager.Instance.starRatingPrefab, minigamePanel.transform.GetChild(0));
                // Each minigame starts from a rating of 5.
                instantiatedStarRating.GetComponent<StarRating>().rating = 5;
                instantiatedStarRating.GetComponent<CanvasGroup>().alpha = 0;
                instantiatedStarRating.transform.SetAsLastSibling();               
                LeanTween.alphaCanvas(instantiatedStarRating.GetComponent<CanvasGroup>(), 1, 0.25f);
            });
        }
    }

    private void OpenRecipeSelectionPanel()
    {
        // The enchantment alert is faded and deactivated on every call, even when the guard below
        // stops the panel from opening.
        GameObject alertEnchantment = GameObject.Find("AlertEnchantment");
        if (alertEnchantment != null)
        {
            LeanTween.alphaCanvas(alertEnchantment.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
            {
                alertEnchantment.SetActive(false);
            });
        }

        if (GameObject.Find("RecipeSelectionPanel(Clone)") == null && !GameManager.Instance.isBrewingPotion)
        {
            GameObject instantiatedSelectionPanel = Instantiate(recipeSelectionPanelPrefab, GameObject.Find("CraftingStation").transform);
            clickDetector.SetActive(true);
            clickDetector.GetComponent<ClickDetectorPanel>().currentPanel = instantiatedSelectionPanel;
            instantiatedSelectionPanel.GetComponent<CanvasGroup>().alpha = 0;
            instantiatedSelectionPanel.transform.SetAsLastSibling();
            LeanTween.alphaCanvas(instantiatedSelectionPanel.GetComponent<CanvasGroup>(), 1, 0.25f);

            // The panel is always opened with recipeType set to Charm.
            instantiatedSelectionPanel.transform.GetChild(0).GetComponent<RecipeSelectionPanel>().recipeType = "Charm";
        }
    }
}
