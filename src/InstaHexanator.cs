/*
 * A clickable ability that hexes one random object tagged "Thief", then stays locked for 60
 * seconds while a cooldown timer is shown. Each time the object is enabled it becomes available
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class InstaHexanator : MonoBehaviour, IPointerClickHandler
{
    public bool isAvailable;
    public GameObject availabilityIndicator;
    public GameObject cooldownIndicator;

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
            StartCoroutine(HexARandomThief());
        }
    }

    /// <summary>
    /// Clearing isAvailable first makes clicks during the cooldown do nothing; with no Thief
    /// present the cooldown still runs.
    /// </summary>
    IEnumerator HexARandomThief()
    {
        isAvailable = false;
        LeanTween.alphaCanvas(availabilityIndicator.GetComponent<CanvasGroup>(), 0, .25f).setOnComplete(() =>
        {
            availabilityIndicator.SetActive(false);
        });
        cooldownIndicator.SetActive(true);
        // Restarts the timer at 0 of 60 so the display matches the wait below.
        cooldownIndicator.transform.GetChild(0).GetComponent<CooldownTimer>().cooldown = 60;
        cooldownIndicator.transform.GetChild(0).GetComponent<CooldownTimer>().cooldownTimer = 0;
        LeanTween.alphaCanvas(cooldownIndicator.GetComponent<CanvasGroup>(), 1, .25f);
        var thiefs = GameObject.FindGameObjectsWithTag("Thief").ToList();
        if (thiefs.Count > 0)
        {
            thiefs[Random.Range(0, thiefs.Count)].GetComponent<Thief>().HexThief();
        }
        // A coroutine stops when its object is disabled; OnEnable then makes the ability available
        // again.
        yield return new WaitForSeconds(60);
        isAvailable = true;
        availabilityIndicator.SetActive(true);
        LeanTween.alphaCanvas(availabilityIndicator.GetComponent<CanvasGroup>(), 1, .25f);
    }

}
