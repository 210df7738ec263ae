/*
 * When a TextMeshProUGUI is present, forces a layout rebuild of this text's RectTransform and then
 * its parent's at the end of the frame, on Start and on each enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class RefreshNeededText : MonoBehaviour
{
    void Start(){
        if(GetComponent<TextMeshProUGUI>()){
            StartCoroutine(RefreshTextHolder());
        }
    }

    /// <summary>
    /// No component check here, because OnEnable checks first.
    /// </summary>
    void RepeatStart(){
        StartCoroutine(RefreshTextHolder());
    }

    IEnumerator RefreshTextHolder()
    {
        yield return new WaitForEndOfFrame();

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.transform.parent.gameObject.GetComponent<RectTransform>()); 
    }
    public void OnEnable(){
        if(GetComponent<TextMeshProUGUI>()){
            RepeatStart();
        }
    }
}
