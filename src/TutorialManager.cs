/*
 * Turns on tutorial mode and spawns tutorial messages. Enabling the component cancels the
 * customer, encounter, hunger and stain repeaters and hides the Timer object. Thief and Tree check
 * whether this component is enabled to detect tutorial mode. ShowTutorial creates TutorialInfo
 * messages on request.
 */
using Coffee.UIEffects;
using PathCreation.Examples;
using TMPro;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public static TutorialManager Instance;
    [SerializeField] private TutorialList tutorialList;
    [SerializeField] private GameObject tutorialPrefab;
    public int currentTutorialId;

    private void Awake()
    {
        // Static handle; the last instance to awake wins.
        Instance = this;
    }

    private void OnEnable()
    {
        GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().CancelInvoke("SpawnCustomer");
        GameObject.Find("CustomerSlots").GetComponent<RandomEncounterManager>().CancelInvoke("InstantiateRandomEncounter");
        GameObject.Find("Familiar").GetComponent<FamiliarHunger>().CancelInvoke("GetHungry");
        GameObject.Find("StainSlots").GetComponent<StainSpawner>().CancelInvoke("SpawnStain");
        GameObject.Find("Timer").SetActive(false);
        GameManager.Instance.didStartWithTutorial = true;
    }

    public void ShowTutorial(int tutorialId)
    {
        // Messages appear only when the saved TutorialToggle equals 1. A missing key reads as 0,
        // so nothing is shown.
        if (Save.instance.PlayerPrefs.GetInt("TutorialToggle", 0) == 1)
        {
            GameManager.Instance.displayLastTutorialButton.GetComponent<CanvasGroup>().alpha = 0f;
            GameManager.Instance.displayLastTutorialButton.SetActive(false);
            GameObject instantiatedTutorial = Instantiate(tutorialPrefab, transform);
            // tutorial is assigned right after Instantiate, before the message's Start reads it.
            instantiatedTutorial.GetComponent<TutorialInfo>().tutorial = tutorialList.GetTutorialById(tutorialId);
            LeanTween.alphaCanvas(instantiatedTutorial.GetComponent<CanvasGroup>(), 1f, 0.25f);
            // TutorialInfo compares this value against 9003 when deciding whether to show the
            // replay button.
            currentTutorialId = tutorialId;
        }
    }
}
