/*
 * Gives a one-shot click ability that sets GameManager.Instance.isDreamyPerfumeUpgradeUsed for six
 * seconds. The ability becomes available again each time the object is enabled, and its indicator
 * fades out when it is used.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class DreamyPerfume : MonoBehaviour, IPointerClickHandler
{
    public bool isAvailable = false;
    public GameObject availabilityIndicator;

    private void OnEnable()
    {
        availabilityIndicator.SetActive(true);
        availabilityIndicator.GetComponent<CanvasGroup>().alpha = 1;
        isAvailable = true;
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        if (isAvailable)
        {
            StartCoroutine(StopAllCustomerPatiences()); 
        }
    }

    IEnumerator StopAllCustomerPatiences()
    {
        // Cleared before the wait, so extra clicks during the six seconds start nothing.
        isAvailable = false;
        LeanTween.alphaCanvas(availabilityIndicator.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
        {
            availabilityIndicator.SetActive(false);
        });

        GameManager.Instance.isDreamyPerfumeUpgradeUsed = true;
        yield return new WaitForSeconds(6f);

        GameManager.Instance.isDreamyPerfumeUpgradeUsed = false;
    }
}
