/*
 * Forwards pointer clicks on this object to the referenced CrystalChargingBar, so clicks landing
 * here count as clicks on the bar.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CrystalChargingClickDetector : MonoBehaviour, IPointerClickHandler
{
    
    public GameObject crystalChargingBar;
    
    public void OnPointerClick(PointerEventData eventData)
    {
        crystalChargingBar.GetComponent<CrystalChargingBar>().OnPointerClick(eventData);
    }
}
