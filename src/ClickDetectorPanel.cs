/*
 * Closes currentPanel on a click by fading its CanvasGroup out over 0.25 s. After the fade it runs
 * follow-up game steps, destroys the panel and hides this detector.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickDetectorPanel : MonoBehaviour, IPointerClickHandler
{
    public GameObject currentPanel;

    public void OnPointerClick(PointerEventData eventData)
    {
        LeanTween.alphaCanvas(currentPanel.GetComponent<CanvasGroup>(), 0, 0.25f)
            .setOnComplete(() => {
                // && binds tighter than ||. The buffer is processed when an enchantment or water
                // bowl minigame clone exists and this detector is not that minigame's own.
                if (GameObject.Find("Enchantment Minigame(Clone)") != null && gameObject.name != "ClickDetectorPanelEnchantmentMinigame" || GameObject.Find("WaterBowlMinigame(Clone)") != null && gameObject.name != "ClickDetectorPanelWaterBowl")
                {
                    GameManager.Instance.ProcessIngredientBuffer();
                }

                if (GameObject.Find("GrimoirePanelNEW(Clone)") != null)
                {
                    // Counts closes while a grimoire panel exists. On the first close with the
                    // tutorial enabled, it shows a tutorial step, spawns an arrow at the map
                    // button and reveals the map button.
                    GameManager.Instance.numOfGrimoirePanelsClosed++;

                    if (GameManager.Instance.numOfGrimoirePanelsClosed == 1 && GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled)
                    {
                        TutorialManager.Instance.ShowTutorial(9035);
                        Instantiate(GameManager.Instance.arrowPrefab, GameObject.Find("CraftingStationMapButtonArrowSpawnPoint").transform);

                        GameObject.Find("CraftingStation").GetComponent<CraftingStationAudioManager>().mapButton.SetActive(true);
                    }
                }

                Destroy(currentPanel);
                gameObject.SetActive(false);
            });
    }
}
