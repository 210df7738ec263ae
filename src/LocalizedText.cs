/*
 * Translates a TextMeshProUGUI's authored text, treating the text found at Start as the source
 * key. A coroutine waits to the end of the frame and writes the cleaned translation, optionally
 * title-casing it a frame later. It clears bold for some languages and can rebuild the layout.
 * Re-enabling retranslates only when the component still shows that original text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Globalization;

public class LocalizedText : MonoBehaviour
{ 
    private string textToTranslate;
    private string originalTextToTranslate;
    public bool localize = true;
    public bool isTitleCase;
    public bool updateLayoutOnChange;

    void Awake(){
            
    }

    void Start(){
        if(GetComponent<TextMeshProUGUI>()){
            textToTranslate = GetComponent<TextMeshProUGUI>().text;
            originalTextToTranslate = textToTranslate;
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
        // Quote and apostrophe escapes are unescaped first. Then the three escaped line-break
        // forms (two backslashes plus n, backslash plus newline, backslash plus n) become <br>,
        // longest first so a shorter one cannot split a longer one. Any backslash left over is
        // dropped.
        GetComponent<TextMeshProUGUI>().text = LocalizationManager.instance.Translate(textToTranslate).Replace("\\\"", "\"").Replace("&#39;", "'").Replace("\\\\n", "<br>").Replace("\\\n", "<br>").Replace("\\n", "<br>").Replace("\\","");
        if(isTitleCase){
            StartCoroutine(MakeTitleCase());
        }
        int langId = Save.instance.PlayerPrefs.GetInt("Language", typeof(SteamManager) != null ? SteamManager.s_instance.GetLanguageIndex() : 0);
        if(langId == 4 || langId == 5 || langId == 6){
            if((GetComponent<TextMeshProUGUI>().fontStyle & FontStyles.Bold) != 0) GetComponent<TextMeshProUGUI>().fontStyle ^= FontStyles.Bold;
        }
        // Opt-in: only when updateLayoutOnChange is set are this rect and the parent rebuilt a
        // frame later.
        if(updateLayoutOnChange){
            yield return new WaitForEndOfFrame();

            LayoutRebuilder.ForceRebuildLayoutImmediate(this.GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(this.transform.parent.gameObject.GetComponent<RectTransform>()); 
        }
    }

    /// <summary>
    /// Waits a further end of frame, then title-cases whatever text the component holds at that
    /// point.
    /// </summary>
    IEnumerator MakeTitleCase()
    {
        yield return new WaitForEndOfFrame();
        GetComponent<TextMeshProUGUI>().text = TitleCase(GetComponent<TextMeshProUGUI>().text);
    }

    /// <summary>
    /// Lowercases first because ToTitleCase leaves all-caps words as they are: "HELLO world"
    /// becomes "hello world", then "Hello World". The en-US casing rules are used whatever the
    /// player's language.
    /// </summary>
    private string TitleCase(string str)
    {
        CultureInfo cultureInfo = new CultureInfo("en-US", false);
        TextInfo textInfo = cultureInfo.TextInfo;

        // Change each word's first letter to upper case
        str = textInfo.ToTitleCase(str.ToLower());
        return str;
    }

    /// <summary>
    /// On first activation this runs before Start, while originalTextToTranslate is still null, so
    /// only Start translates. Later the shown text is usually the translation and differs from the
    /// original. In that case nothing is retranslated unless the text was set back to the original.
    /// </summary>
    public void OnEnable(){
        if(GetComponent<TextMeshProUGUI>()){
            textToTranslate = GetComponent<TextMeshProUGUI>().text;
            if(textToTranslate != null && textToTranslate == originalTextToTranslate){
                RepeatStart();
            }
        }
    }
}
