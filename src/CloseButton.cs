/*
 * Fades out and destroys the panel that owns this button, then runs follow-up work chosen by name
 * checks on this button's GameObject and by which minigame clones exist in the scene. All of that
 * follow-up runs in the tween's completion callback, so it happens a quarter second after the
 * click. RefundIngredients is a separate handler that only acts while an enchantment or poison
 * cleaning minigame is present.
 */
using AYellowpaper.SerializedCollections;
using Coffee.UIExtensions;
using Cinemachine;
using NaughtyAttributes;
using PathCreation.Examples;
using Spine.Unity;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class CloseButton : MonoBehaviour
{
    public void ClosePanel()
    {
        LeanTween.alphaCanvas(transform.parent.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
        {
            GameManager.Instance.normalCursor.GetComponent<Image>().sprite = GameManager.Instance.defaultNormalCursorImage;
            GameManager.Instance.holdingCursor.GetComponent<Image>().sprite = GameManager.Instance.defaultHoldingCursorImage;

            // Unity defers the actual destruction to the end of the frame, so the lookups and name
            // checks below still run after this call.
            Destroy(transform.parent.gameObject);

            //Occurs when water bowl minigame is open AND the panel being closed is ingredient selection panel 
            if (GameObject.Find("WaterBowlMinigame(Clone)") != null && transform.name == "IngredientSelectionPanel")
            {
                // Returning here skips the grimoire and new-day checks, though with this button
                // named IngredientSelectionPanel neither of them could match anyway.
                GameObject.Find("ClickDetectorPanelWaterBowl").SetActive(false);
                return;
            }   
            else if (GameObject.Find("Enchantment Minigame(Clone)") != null && transform.name == "IngredientSelectionPanel")
            {
                GameObject.Find("ClickDetectorPanelEnchantmentMinigame").SetActive(false);
                return;
            }
            else
            {
                if (GameObject.Find("ClickDetectorPanel") != null)
                {
                    GameObject.Find("ClickDetectorPanel").SetActive(false);
                }
            }

            if (transform.name == "GrimoirePanel")
            {
                Destroy(GameObject.Find("GrimoirePanelNEW(Clone)"));
                GameManager.Instance.numOfGrimoirePanelsClosed += 1;
                // The counter equals 1 only on the first grimoire close: 0 becomes 1 and the
                // tutorial step, arrow and map button appear, while later closes make it 2, 3 and
                // so on and skip this block.
                if (GameManager.Instance.numOfGrimoirePanelsClosed == 1 && GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled == true)
                {
                    TutorialManager.Instance.ShowTutorial(9035);
                    Instantiate(GameManager.Instance.arrowPrefab, GameObject.Find("CraftingStationMapButtonArrowSpawnPoint").transform);
                    GameObject.Find("CraftingStation").GetComponent<CraftingStationAudioManager>().mapButton.SetActive(true);
                }
            }

            if (transform.name == "NewDayWarningPanel")
            {
                GameManager.Instance.isSceneTransitionInProgress = false;
            }
        });
    }

    public void RefundIngredients()
    {
        //If the enchantment or poison cleaning minigame is cancelled, refund the ingredients
        if (GameObject.Find("Enchantment Minigame(Clone)") != null || GameObject.Find("PoisonCleaningMinigame(Clone)") != null)
        {
            GameManager.Instance.ProcessIngredientBuffer();
        }
    }
}
