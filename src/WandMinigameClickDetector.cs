/*
 * Each click decrements the parent WandCharger's totalClicksLeft and refreshes its label; once
 * below zero, every further click lowers the star rating by 0.2.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class WandMinigameClickDetector : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        transform.parent.GetComponent<WandCharger>().totalClicksLeft--;
        transform.parent.GetComponent<WandCharger>().UpdateTotalClicksLeftText();

        if (transform.parent.GetComponent<WandCharger>().totalClicksLeft < 0)
            GameObject.Find("StarRating(Clone)").GetComponent<StarRating>().UpdateStarRating(-.2f);
    }
}
