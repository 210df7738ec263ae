/*
 * Fills the content transform with one familiarity list item per witch, leaving out the witch with
 * Id 1001; each item fills itself in its own Start, after its witch has been assigned here.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WitchFamiliarityTrackerPanel : MonoBehaviour
{
    public Transform content;

    void Start()
    {
        ListWitches();   
    }

    public void ListWitches(){
        foreach (Witch witch in GameManager.Instance.witches.witches.Where(witch => witch.Id != 1001))
        {
            GameObject instance = Instantiate(GameManager.Instance.witchFamiliarityListItemPrefab, content);
            instance.GetComponent<WitchFamiliarityListItemInfo>().witch = witch;
        }        
    }
}
