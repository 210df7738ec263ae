/*
 * A one-use catnip upgrade. Enabling it shows its indicator and makes it available. A click sets
 * GameManager's isCatnipUpgradeUsed for 30 seconds and hides the indicator until the object is
 * enabled again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class Catnip : MonoBehaviour, IPointerClickHandler
{
    public bool isAvailable;
    public GameObject availabilityIndicator;

    private void OnEnable()
    {
        availabilityIndicator.SetActive(true);
        availabilityIndicator.GetComponent<CanvasGroup>().alpha = 1f;
        isAvailable = true;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isAvailable)
        {
            StartCoroutine(DoubleTips());
        }
    }

    private IEnumerator DoubleTips()
    {
        // Availability is cleared at once, so repeated clicks cannot restart the 30 s window.
        isAvailable = false;
        LeanTween.alphaCanvas(availabilityIndicator.GetComponent<CanvasGroup>(), 0f, 0.25f)
            .setOnComplete(() => { availabilityIndicator.SetActive(false); });
        GameManager.Instance.isCatnipUpgradeUsed = true;
        // This is scaled time, so the window lasts longer while the game is slowed or paused.
        yield return new WaitForSeconds(30f);
        GameManager.Instance.isCatnipUpgradeUsed = false;
    }
}
