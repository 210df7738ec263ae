/*
 * Fills a TextMeshProUGUI with the translated description of its ParagraphSO at the end of the
 * frame, on Start and on each enable. It then rebuilds the layout one frame later.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using AYellowpaper.SerializedCollections;

public class LocalizedParagraph : MonoBehaviour
{
    private string defaultText;
    public bool localize = true;
    public ParagraphSO paragraph;

    void Awake(){
            
    }

    void Start(){
        if(GetComponent<TextMeshProUGUI>()){
            defaultText = GetComponent<TextMeshProUGUI>().text;
            StartCoroutine(TranslateUI());
        }
    }

    void RepeatStart(){
        if(GetComponent<TextMeshProUGUI>()){
            StartCoroutine(TranslateUI());
        }
    }

    IEnumerator TranslateUI()
    {
        yield return new WaitForEndOfFrame();
        // Unescapes \" and &#39; left in the translated text.
        GetComponent<TextMeshProUGUI>().text = LocalizationManager.instance.TranslateSO(paragraph.description, paragraph.descriptionLocale).Replace("\\\"", "\"").Replace("&#39;", "'");
        // The saved Language preference wins, and the Steam language index is only the default.
        int langId = Save.instance.PlayerPrefs.GetInt("Language", typeof(SteamManager) != null ? SteamManager.s_instance.GetLanguageIndex() : 0);
        if(langId == 4 || langId == 5 || langId == 6){
            // The XOR runs only when Bold is set, so it clears the flag and never adds it, for ids
            // 4, 5 and 6.
            if((GetComponent<TextMeshProUGUI>().fontStyle & FontStyles.Bold) != 0) GetComponent<TextMeshProUGUI>().fontStyle ^= FontStyles.Bold;
        }
        yield return new WaitForEndOfFrame();

        // Rebuilds this rect, then the parent, so the parent's layout fits the new text.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.transform.parent.gameObject.GetComponent<RectTransform>()); 
    }
    /// <summary>
    /// On first activation this runs before Start, so that frame both start a translation
    /// coroutine.
    /// </summary>
    public void OnEnable(){
        RepeatStart();
    }
}
