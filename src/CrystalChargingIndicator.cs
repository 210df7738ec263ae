/*
 * Tracks through 2D trigger events whether the indicator overlaps a collider tagged TargetZone;
 * CrystalChargingBar reads the flag when the player clicks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CrystalChargingIndicator : MonoBehaviour
{
    public bool isInTargetZone;
    

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("TargetZone"))
        {
            isInTargetZone = true;
        }
    }
    
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("TargetZone"))
        {
            isInTargetZone = false;
        }
    }
}
