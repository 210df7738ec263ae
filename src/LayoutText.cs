/*
 * When enabled on an object with a TextMeshProUGUI, waits until the end of the frame, then forces
 * an immediate layout rebuild of this RectTransform and its parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LayoutText : MonoBehaviour
{
    IEnumerator TranslateUI(){
        yield return new WaitForEndOfFrame();
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.GetComponent<RectTransform>()); 
        // The parent rebuild lets its layout fit this text's new size.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.transform.parent.gameObject.GetComponent<RectTransform>()); 
    }
    private void OnEnable() {
       if(GetComponent<TextMeshProUGUI>()){
           StartCoroutine(TranslateUI());
       }
   }
}
