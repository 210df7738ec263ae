/*
 * Opens the quest list when the board is clicked. It plays a sound, spawns the list panel under
 * Coven, hands it to the click-detector panel and fades it in, then fades out and hides any active
 * alert marker.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class QuestBoard : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private GameObject questListPanelPrefab;
    public GameObject clickDetectorPanel;

    public void OnPointerClick(PointerEventData eventData)
    {
        OpenQuestListPanel();

        GameObject alertQuestBoard = GameObject.Find("AlertQuestBoard");
        if (alertQuestBoard != null)
        {
            // The alert is deactivated only after its 0.25-second fade finishes.
            LeanTween.alphaCanvas(alertQuestBoard.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
            {
                alertQuestBoard.SetActive(false);
            });
        }

    }

    void OpenQuestListPanel()
    {
        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Bulletin Board").GetComponent<AudioSource>());

        GameObject questListPanel = Instantiate(questListPanelPrefab, GameObject.Find("Coven").transform);

        clickDetectorPanel.SetActive(true);
        clickDetectorPanel.GetComponent<ClickDetectorPanel>().currentPanel = questListPanel;

        // Alpha is zeroed before the tween so the panel fades in from invisible.
        questListPanel.GetComponent<CanvasGroup>().alpha = 0f;
        LeanTween.alphaCanvas(questListPanel.GetComponent<CanvasGroup>(), 1f, 0.25f);

        questListPanel.transform.SetAsLastSibling();
    }
}
