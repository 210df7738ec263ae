/*
 * Handles clicks on the wand box. A click clears the box's highlight and any arrow hint. If no
 * active wand order can still be worked on, it shows a floating "No orders available" message;
 * otherwise it opens a recipe selection panel. OpenWandMinigame builds the minigame panel, then
 * adds a wand and a star rating that starts at 5. Both panel openers skip work when a clone
 * already exists or a potion is brewing, and hand the new panel to clickDetector.
 */
using System.Linq;
using Coffee.UIEffects;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WandBox : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] GameObject minigamePanelPrefab;
    [SerializeField] GameObject wandPrefab;
    [SerializeField] GameObject recipeSelectionPanelPrefab;
    public GameObject clickDetector;

    public void OnPointerClick(PointerEventData eventData)
    {
        // The glow is only turned off while it is still on, so later clicks leave it alone.
        if (GetComponent<UIEffect>().enabled)
        {
            GetComponent<UIEffect>().enabled = false;
            GetComponent<UIEffectTweener>().enabled = false;
        }

        if (GameObject.Find("Arrow(Clone)") != null)
        {
            GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
        }

        // An order counts only if it is not ready, has type "Wand" and has daysLeft other than 0.
        // For example, with three wand orders where one is ready and one has 0 days left, the
        // third still counts, so the panel opens.
        if (GameManager.Instance.activeOrders.Where(order => !order.GetComponent<RecipeInfo>().isReady 
                                                               && order.GetComponent<RecipeInfo>().recipe.Type == "Wand" 
                                                               && order.GetComponent<RecipeInfo>().daysLeft != 0).Count() == 0) 
        {
            // Reuses the locked-in-demo prefab with its text replaced. It stays invisible for 0.1
            // seconds, rises to local y 3 over 0.6 seconds, then fades and destroys itself.
            GameObject noOrdersAvailableMessage = Instantiate(GameManager.Instance.lockedInDemoIndicatorPrefab, GameObject.Find("NoOrdersSpotWandBox").transform);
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
            OpenRecipeSelectionPanel();
        }
    }

    private void OpenRecipeSelectionPanel()
    {
        GameObject alertWand = GameObject.Find("AlertWand");
        if (alertWand != null)
        {
            // The alert fades out and is deactivated on every attempt, even when the guard below
            // blocks opening.
            LeanTween.alphaCanvas(alertWand.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
            {
                alertWand.SetActive(false);
            });
        }

        // Finding a panel by its clone name blocks a second copy, and an active brew blocks it
        // too.
        if (GameObject.Find("RecipeSelectionPanel(Clone)") == null && !GameManager.Instance.isBrewingPotion)
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("WoodenBoxOpen").GetComponent<AudioSource>());
            GameObject recipeSelPanel = Instantiate(recipeSelectionPanelPrefab, GameObject.Find("CraftingStation").transform);
            clickDetector.SetActive(true);
            // clickDetector is activated and told which panel is open.
            clickDetector.GetComponent<ClickDetectorPanel>().currentPanel = recipeSelPanel;

            recipeSelPanel.GetComponent<CanvasGroup>().alpha = 0;
            recipeSelPanel.transform.SetAsLastSibling();

            LeanTween.alphaCanvas(recipeSelPanel.GetComponent<CanvasGroup>(), 1, 0.25f);

            // The recipe type is set on the first child's RecipeSelectionPanel right after
            // creation.
            recipeSelPanel.transform.GetChild(0).GetComponent<RecipeSelectionPanel>().recipeType = "Wand";
        }
    }

    public void OpenWandMinigame()
    {
        // Uses the same duplicate and brewing guard as the recipe panel.
        if (GameObject.Find("MinigamePanel(Clone)") == null && !GameManager.Instance.isBrewingPotion)
        {
            GameObject minigamePanel = Instantiate(minigamePanelPrefab, GameObject.Find("CraftingStation").transform);
            clickDetector.SetActive(true);
            clickDetector.GetComponent<ClickDetectorPanel>().currentPanel = minigamePanel;

            minigamePanel.GetComponent<CanvasGroup>().alpha = 0;
            minigamePanel.transform.SetAsLastSibling();

            LeanTween.alphaCanvas(minigamePanel.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
            {
                // Tutorial 9028 appears only while the TutorialManager on "GameCanvas" is enabled.
                if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                {
                    TutorialManager.Instance.ShowTutorial(9028);
                }

                // The wand and star rating are created only after the panel has fully faded in.
                // The wand sits at local (0, 25) in the panel's first child.
                GameObject wand = Instantiate(wandPrefab, minigamePanel.transform.GetChild(0));
                wand.transform.localPosition = new Vector2(0, 25);
                wand.GetComponent<CanvasGroup>().alpha = 0;
                wand.transform.SetAsLastSibling();

                LeanTween.alphaCanvas(wand.GetComponent<CanvasGroup>(), 1, 0.25f);

                GameObject starRating = Instantiate(GameManager.Instance.starRatingPrefab, minigamePanel.transform.GetChild(0));
                starRating.GetComponent<StarRating>().rating = 5;
                starRating.GetComponent<CanvasGroup>().alpha = 0;
                starRating.transform.SetAsLastSibling();

                LeanTween.alphaCanvas(starRating.GetComponent<CanvasGroup>(), 1, 0.25f);
            });
        }
    }
}
