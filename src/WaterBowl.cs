/*
 * Handles clicks on the water bowl that starts cleanse orders. In the demo, while no potion is
 * brewing, a click shows a floating Not available in demo message. Otherwise it shows No orders
 * available when no suitable order is open, or else opens a recipe selection panel limited to
 * Cleanse recipes. OpenPoisonCleaningMinigame is the public entry that opens the minigame panel
 * itself. Both panels register with the shared click detector, and neither opens a second copy or
 * opens while a potion is brewing.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class WaterBowl : MonoBehaviour,
    IPointerClickHandler
{
    public GameObject minigamePanelPrefab;
    public GameObject waterBowlMinigamePrefab;
    public GameObject recipeSelectionPanelPrefab;
    public GameObject poisonCleaningMinigamePrefab;
    public bool isBeingHeld;
    bool isReturningToOrgPos;
    public bool wasDragged = false;
    public Vector3 originalPos;
    public GameObject clickDetector;
    public Sprite infernalVariant;
    public Sprite holyVariant;
    public Sprite defaultVariant;

    // Start is called before the first frame update
    void Start()
    {
        originalPos = transform.position;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (DemoManager.instance.IsDemo() && !GameManager.Instance.isBrewingPotion)
        {
            // Both floating messages fade in after 0.1 seconds, rise 3 units over 0.6 seconds,
            // then fade and destroy themselves.
            GameObject lockedInDemoMessage = Instantiate(GameManager.Instance.lockedInDemoIndicatorPrefab, GameObject.Find("PoisonMinigameIsLockedMessageSpawnPoint").transform);
            lockedInDemoMessage.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.delayedCall(0.1f, () =>
            {
                lockedInDemoMessage.GetComponent<CanvasGroup>().alpha = 1;
            }
            );
            lockedInDemoMessage.GetComponent<TMP_Text>().text = "Not available in demo!";
            LeanTween.moveLocalY(lockedInDemoMessage, 3f, 0.6f)
            .setOnComplete(() =>
            {
                lockedInDemoMessage.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });
        }
        else if (GameManager.Instance.activeOrders.Where(order => !order.GetComponent<RecipeInfo>().isReady && (order.GetComponent<RecipeInfo>().recipe.Type == "Apply" || order.GetComponent<RecipeInfo>().recipe.Type == "Cleanse") && order.GetComponent<RecipeInfo>().daysLeft != 0).Count() == 0)
        {
            // Reached when no active order is unready, of type Apply or Cleanse, and has days left
            // other than 0; orders at 0 days do not count as open.
            GameObject noOrdersAvailableMessage = Instantiate(GameManager.Instance.lockedInDemoIndicatorPrefab, GameObject.Find("WaterBowlGoldSpot").transform);
            noOrdersAvailableMessage.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.delayedCall(0.1f, () =>
            {
                noOrdersAvailableMessage.GetComponent<CanvasGroup>().alpha = 1;
            }
            );
            noOrdersAvailableMessage.GetComponent<TMP_Text>().text = "No orders available";
            LeanTween.moveLocalY(noOrdersAvailableMessage, 3f, 0.6f)
            .setOnComplete(() =>
            {
                noOrdersAvailableMessage.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            });
        }
        else
        {
            // A click that ends a drag, or any click while the tutorial manager is enabled, does
            // nothing.
            if (!wasDragged && !GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
            {
                OpenRecipeSelectionPanel();
            }
        }
    }

    void OpenRecipeSelectionPanel()
    {
        // GameObject.Find only returns active objects, so the alert is faded out and deactivated
        // only when it is showing.
        GameObject alertPoison = GameObject.Find("AlertPoison");
        if (alertPoison != null)
        {
            LeanTween.alphaCanvas(alertPoison.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
            {
                alertPoison.SetActive(false);
            });
        }

        // The existing panel is detected by its instantiated clone name, which keeps the selection
        // panel to one copy at a time.
        if (GameObject.Find("RecipeSelectionPanel(Clone)") == null && !GameManager.Instance.isBrewingPotion)
        {
            var recipeSelectionPanel = Instantiate(recipeSelectionPanelPrefab, GameObject.Find("CraftingStation").transform);
            clickDetector.SetActive(true);
            clickDetector.GetComponent<ClickDetectorPanel>().currentPanel = recipeSelectionPanel;
            recipeSelectionPanel.GetComponent<CanvasGroup>().alpha = 0;
            recipeSelectionPanel.transform.SetAsLastSibling();
            LeanTween.alphaCanvas(recipeSelectionPanel.GetComponent<CanvasGroup>(), 1f, 0.25f);
            // The panel script sits on the first child, and setting the type to Cleanse restricts
            // the listed recipes.
            recipeSelectionPanel.transform.GetChild(0).GetComponent<RecipeSelectionPanel>().recipeType = "Cleanse";
        }
    }

    public void OpenPoisonCleaningMinigame()
    {
        GameObject minigamePanel;
        if (GameObject.Find("MinigamePanel(Clone)") == null && !GameManager.Instance.isBrewingPotion)
        {
            minigamePanel = Instantiate(minigamePanelPrefab, GameObject.Find("CraftingStation").transform);
            clickDetector.SetActive(true);
            clickDetector.GetComponent<ClickDetectorPanel>().currentPanel = minigamePanel;
            minigamePanel.GetComponent<CanvasGroup>().alpha = 0;
            minigamePanel.transform.SetAsLastSibling();
            // The minigame and a star rating set to 5 are created only after the panel finishes
            // its 0.25 second fade, both under the panel's first child and moved to draw last.
            LeanTween.alphaCanvas(minigamePanel.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
            {
                var poisonCleaningMinigame = Instantiate(poisonCleaningMinigamePrefab, minigamePanel.transform.GetChild(0));
                poisonCleaningMinigame.GetComponent<CanvasGroup>().alpha = 0;
                poisonCleaningMinigame.transform.SetAsLastSibling();
                LeanTween.alphaCanvas(poisonCleaningMinigame.GetComponent<CanvasGroup>(), 1f, 0.25f);

                var starRating = Instantiate(GameManager.Instance.starRatingPrefab, minigamePanel.transform.GetChild(0));
                starRating.GetComponent<StarRating>().rating = 5;
                starRating.GetComponent<CanvasGroup>().alpha = 0;
                starRating.transform.SetAsLastSibling();
                LeanTween.alphaCanvas(starRating.GetComponent<CanvasGroup>(), 1f, 0.25f);
            });
        }
    }
}
