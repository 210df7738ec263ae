/*
 * Gives each zone a distinct random color and stops the ring indicator when this object is
 * clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CircularTimingMinigame : MonoBehaviour, IPointerClickHandler
{
    public GameObject ringIndicator;
    public List<Color> zoneColors = new List<Color>();
    public List<GameObject> zones = new List<GameObject>();

    public void OnPointerClick(PointerEventData eventData)
    {
        ringIndicator.GetComponent<RingIndicator>().StopMotion();
    }

    void Start()
    {
        foreach (GameObject zone in zones)
        {
            Color currentColor = zoneColors[Random.Range(0, zoneColors.Count)];
            // Removing each chosen color keeps zones distinct, so zoneColors needs at least as
            // many entries as zones.
            zoneColors.Remove(currentColor);

            zone.GetComponent<UnityEngine.UI.Image>().color = currentColor;
        }
    }
}
