/*
 * Turns a photobook UI element into a button. A click spawns the familiarity tracker panel under
 * Coven, fades it in and registers it with the click detector panel, then fades out and hides any
 * AlertPhotobook object; hovering plays a random sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.EventSystems;

public class WitchPhotobook : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler
{
    [SerializeField] private GameObject witchFamiliarityTrackerPanelPrefab;
    public GameObject clickDetectorPanel;

    public void OnPointerClick(PointerEventData eventData)
    {
        OpenFamiliarityTrackerPanel();
        GameObject alertPhotobook = GameObject.Find("AlertPhotobook");
        if (alertPhotobook != null)
        {
            // Deactivation waits for the completion callback so the 0.25 s fade is seen.
            LeanTween.alphaCanvas(alertPhotobook.GetComponent<CanvasGroup>(), 0.0f, 0.25f).setOnComplete(() => 
            {
                alertPhotobook.SetActive(false);
            });
        }
    }

    private void OpenFamiliarityTrackerPanel()
    {
        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("PhotobookOpen").GetComponent<AudioSource>());
        GameObject familiarityTrackerPanel = Instantiate(witchFamiliarityTrackerPanelPrefab, GameObject.Find("Coven").transform);
        clickDetectorPanel.SetActive(true);
        clickDetectorPanel.GetComponent<ClickDetectorPanel>().currentPanel = familiarityTrackerPanel;
        // Starting at zero alpha makes the tween fade in from invisible.
        familiarityTrackerPanel.GetComponent<CanvasGroup>().alpha = 0;
        LeanTween.alphaCanvas(familiarityTrackerPanel.GetComponent<CanvasGroup>(), 1.0f, 0.25f);
        // As the last sibling it renders above the other Coven children.
        familiarityTrackerPanel.transform.SetAsLastSibling();
    }

    public List<AudioSource> hoverSounds = new List<AudioSource>();
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Integer Random.Range excludes its maximum, so the index runs from 0 to Count-1.
        GameAudioManager.instance.Play(hoverSounds[UnityEngine.Random.Range(0, hoverSounds.Count)]);
    }
}
