/*
 * Opens crafting-station panels. Clicking the sponge opens a recipe selection panel set to the
 * "Cleanse" recipe type, unless the tutorial manager is enabled. OpenPoisonCleaningMinigame opens
 * a minigame panel and, once that has faded in, places the poison-cleaning minigame inside it.
 * Each panel is registered with the click detector and fades in from transparent. The sponge is
 * hidden in the demo build.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Sponge : MonoBehaviour, IPointerClickHandler
{

	[SerializeField]
	private GameObject minigamePanelPrefab;
	[SerializeField]
	private GameObject poisonCleaningMinigamePrefab;
	[SerializeField]
	private GameObject recipeSelectionPanelPrefab;
	public GameObject clickDetector;

	void Start()
	{
		if (DemoManager.instance.IsDemo()) 
		{
			gameObject.SetActive(false);
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Clicks are ignored while the TutorialManager on the GameCanvas is enabled.
		if (!GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled) 
		{
			OpenRecipeSelectionPanel();
		}
	}

	void OpenRecipeSelectionPanel() 
	{
		// The "(Clone)" name lookup keeps a second panel from opening while one already exists,
		// and nothing opens while a potion is brewing.
		if (GameObject.Find("RecipeSelectionPanel(Clone)") == null && !GameManager.Instance.isBrewingPotion) 
		{
			GameObject instantiatedRecipSelectionPanel = Instantiate(recipeSelectionPanelPrefab, GameObject.Find("CraftingStation").transform);
			clickDetector.SetActive(true);
			// The click detector is given the new panel as currentPanel.
			clickDetector.GetComponent<ClickDetectorPanel>().currentPanel = instantiatedRecipSelectionPanel;
			instantiatedRecipSelectionPanel.GetComponent<CanvasGroup>().alpha = 0;
			// Moving the panel to the last sibling draws it above the rest of the crafting
			// station.
			instantiatedRecipSelectionPanel.transform.SetAsLastSibling();
			LeanTween.alphaCanvas(instantiatedRecipSelectionPanel.GetComponent<CanvasGroup>(), 1, 0.25f);
			instantiatedRecipSelectionPanel.transform.GetChild(0).GetComponent<RecipeSelectionPanel>().recipeType = "Cleanse";
		}
	}
	
	public void OpenPoisonCleaningMinigame() 
	{
		if (GameObject.Find("MinigamePanel(Clone)") == null && !GameManager.Instance.isBrewingPotion) 
		{
			GameObject instantiatedMinigamePanel = Instantiate(minigamePanelPrefab, GameObject.Find("CraftingStation").transform);
			clickDetector.SetActive(true);
			clickDetector.GetComponent<ClickDetectorPanel>().currentPanel = instantiatedMinigamePanel;
			instantiatedMinigamePanel.GetComponent<CanvasGroup>().alpha = 0;
			instantiatedMinigamePanel.transform.SetAsLastSibling();
			// The minigame is created only after the panel's 0.25 s fade finishes, and it is
			// placed under the panel's first child.
			LeanTween.alphaCanvas(instantiatedMinigamePanel.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() => {
				GameObject instantiatedPoisonCleaningMinigame = Instantiate(poisonCleaningMinigamePrefab, instantiatedMinigamePanel.transform.GetChild(0));
				instantiatedPoisonCleaningMinigame.GetComponent<CanvasGroup>().alpha = 0;
				instantiatedPoisonCleaningMinigame.transform.SetAsLastSibling();
				LeanTween.alphaCanvas(instantiatedPoisonCleaningMinigame.GetComponent<CanvasGroup>(), 1, 0.25f);
			});
		}
	}

}
