/*
 * Fills the ritual selection panel with one RitualInfo button per ritual whose id starts with 60,
 * and shows each type's affiliation level as green crystals. CloseRitualSelectionPanel, called by
 * RitualInfo after a choice, plays a sound, fades the parent's CanvasGroup and destroys the parent
 * once the fade ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RitualSelectionPanel : MonoBehaviour
{
    private void Start()
    {
        ListRituals();
    }

    public void ListRituals()
    {
        foreach (Ritual ritual in GameManager.Instance.ritualList.rituals)
        {
            if (ritual.Id.ToString().StartsWith("60"))
            {
                GameObject ritualButton = Instantiate(GameManager.Instance.ritualPrefab, transform);
                // Assigned right after Instantiate, before the button's Start runs, so
                // RitualInfo.FillRitualInfo sees the ritual.
                ritualButton.GetComponent<RitualInfo>().ritual = ritual;
                ritualButton.transform.GetChild(0).gameObject.SetActive(true);
                
                if(ritual.Id == 6001)
                {
                    List<Transform> crystals = new List<Transform>();
                    
                    // Crystal children are collected in hierarchy order, and as many of them as
                    // the affiliation level turn green; a chaos level of 3 colors the first three.
                    // The Crystals object needs at least as many children as the level, which can
                    // reach 7.
                    foreach(Transform crystal in ritualButton.transform.Find("Crystals"))
                    {
                        crystals.Add(crystal);
                    }
                    
                    for(int i = 0; i < GameManager.Instance.chaosAffiliationLevel; i++)
                    {
                        crystals[i].GetComponent<Image>().color = Color.green;
                    }
                }
                else if(ritual.Id == 6002)
                {
                    List<Transform> crystals = new List<Transform>();
                    
                    foreach(Transform crystal in ritualButton.transform.Find("Crystals"))
                    {
                        crystals.Add(crystal);
                    }
                    
                    for(int i = 0; i < GameManager.Instance.balanceAffiliationLevel; i++)
                    {
                        crystals[i].GetComponent<Image>().color = Color.green;
                    }
                }
                else if(ritual.Id == 6003)
                {
                    List<Transform> crystals = new List<Transform>();
                    
                    foreach(Transform crystal in ritualButton.transform.Find("Crystals"))
                    {
                        crystals.Add(crystal);
                    }
                    
                    for(int i = 0; i < GameManager.Instance.orderAffiliationLevel; i++)
                    {
                        crystals[i].GetComponent<Image>().color = Color.green;
                    }
                }
            }
        }
    }
    
    public void CloseRitualSelectionPanel()
    {
        GameAudioManager.instance.Play("UIBackExit");
        
        // The fade and Destroy target the parent, so the panel root goes along with every ritual
        // button under it.
        LeanTween.alphaCanvas(transform.parent.gameObject.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() => {
            Destroy(transform.parent.gameObject);
        });
    }
}
