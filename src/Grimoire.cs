/*
 * Opens the grimoire when this object is clicked. A new panel is made only if none exists and no
 * potion is brewing; any guide arrow fades out first. The panel is registered with the click
 * detector, which is switched on, and it fades in on top of the crafting station.
 */
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class Grimoire : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        OpenGrimoire();
    }
    
    [SerializeField] private GameObject grimoirePanelPrefab;
    public GameObject clickDetector;

    void OpenGrimoire()
    {
        // The name check keeps a second click from stacking another panel.
        if (GameObject.Find("GrimoirePanel(Clone)") == null && !GameManager.Instance.isBrewingPotion)
        {
            if (GameObject.Find("Arrow(Clone)") != null)
            {
                GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            }

            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("OpenRecipeBook").GetComponent<AudioSource>());
            GameObject grimoirePanelInstance = Instantiate(grimoirePanelPrefab, GameObject.Find("CraftingStation").transform);
            clickDetector.SetActive(true);
            // The click detector must hold the new panel so outside clicks can act on it.
            clickDetector.GetComponent<ClickDetectorPanel>().currentPanel = grimoirePanelInstance;
            // Alpha 0 before the tween makes the panel fade in from invisible.
            grimoirePanelInstance.GetComponent<CanvasGroup>().alpha = 0;
            grimoirePanelInstance.transform.SetAsLastSibling();
            LeanTween.alphaCanvas(grimoirePanelInstance.GetComponent<CanvasGroup>(), 1, 0.25f);
        }
    }
}
