/*
 * Translates interface text by finding it in the English table and returning the entry at the same
 * position in the chosen language's table. Texts whose translations come packed into one string
 * take a separate path through TranslateSO. Awake loads every language file from Resources into
 * parallel arrays, and the language index comes from the Language preference, which defaults to
 * the Steam language. English strings with no match are collected in untranslatedList, and
 * pressing T logs them as a JSON-like block of gui_ keys.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class LocalizationManager : MonoBehaviour
{
    /// <summary>
    /// Distinct English strings that had no match in the English table, filled by Translate while a
    /// non-English language is active.
    /// </summary>
    public List<String> untranslatedList;

    public static LocalizationManager instance { get; private set; }


    /// <summary>
    /// Parallel string tables: entry i in each array is looked up by the position of the English
    /// text in en, so every file must keep the same key order.
    /// </summary>
    string[] en;
    string[] tr;
    string[] de;
    string[] es;
    string[] fr;
    string[] it;
    string[] ja;
    string[] ko;
    string[] zh_simplified;
    string[] zh_traditional;
    string[] ar;
    string[] cs;
    string[] da;
    string[] nl;
    string[] fi;
    string[] el;
    string[] he;
    string[] hi;
    string[] hu;
    string[] id;
    string[] nb;
    string[] pl;
    string[] pt;
    string[] ro;
    string[] ru;
    string[] sk;
    string[] sv;
    string[] th;
    string[] ur;
    string[] bn;
    string[] et;
    string[] fil;
    string[] jv;
    string[] km;
    string[] ne;
    string[] si;
    string[] uk;
    string[] vi;
    string[] bg;

    void Awake()
    {
        instance = this;


        // Each file must exist under Resources/translations; a missing one makes Load return null,
        // ToString throw, and the rest of Awake stop.
        en = JsonStringToArray(Resources.Load<TextAsset>("translations/en").ToString());
        tr = JsonStringToArray(Resources.Load<TextAsset>("translations/tr").ToString());
        de = JsonStringToArray(Resources.Load<TextAsset>("translations/de").ToString());
        es = JsonStringToArray(Resources.Load<TextAsset>("translations/es").ToString());
        fr = JsonStringToArray(Resources.Load<TextAsset>("translations/fr").ToString());
        it = JsonStringToArray(Resources.Load<TextAsset>("translations/it").ToString());
        ja = JsonStringToArray(Resources.Load<TextAsset>("translations/ja").ToString());
        ko = JsonStringToArray(Resources.Load<TextAsset>("translations/ko").ToString());
        zh_simplified = JsonStringToArray(Resources.Load<TextAsset>("translations/zh_simplified").ToString());
        zh_traditional = JsonStringToArray(Resources.Load<TextAsset>("translations/zh_traditional").ToString());
        ar = JsonStringToArray(Resources.Load<TextAsset>("translations/ar").ToString());
        cs = JsonStringToArray(Resources.Load<TextAsset>("translations/cs").ToString());
        da = JsonStringToArray(Resources.Load<TextAsset>("translations/da").ToString());
        nl = JsonStringToArray(Resources.Load<TextAsset>("translations/nl").ToString());
        fi = JsonStringToArray(Resources.Load<TextAsset>("translations/fi").ToString());
        el = JsonStringToArray(Resources.Load<TextAsset>("translations/el").ToString());
        he = JsonStringToArray(Resources.Load<TextAsset>("translations/he").ToString());
        hi = JsonStringToArray(Resources.Load<TextAsset>("translations/hi").ToString());
        hu = JsonStringToArray(Resources.Load<TextAsset>("translations/hu").ToString());
        id = JsonStringToArray(Resources.Load<TextAsset>("translations/id").ToString());
        nb = JsonStringToArray(Resources.Load<TextAsset>("translations/nb").ToString());
        pl = JsonStringToArray(Resources.Load<TextAsset>("translations/pl").ToString());
        pt = JsonStringToArray(Resources.Load<TextAsset>("translations/pt").ToString());
        ro = JsonStringToArray(Resources.Load<TextAsset>("translations/ro").ToString());
        ru = JsonStringToArray(Resources.Load<TextAsset>("translations/ru").ToString());
        sk = JsonStringToArray(Resources.Load<TextAsset>("translations/sk").ToString());
        sv = JsonStringToArray(Resources.Load<TextAsset>("translations/sv").ToString());
        th = JsonStringToArray(Resources.Load<TextAsset>("translations/th").ToString());
        ur = JsonStringToArray(Resources.Load<TextAsset>("translations/ur").ToString());
        bn = JsonStringToArray(Resources.Load<TextAsset>("translations/bn").ToString());
        et = JsonStringToArray(Resources.Load<TextAsset>("translations/et").ToString());
        fil = JsonStringToArray(Resources.Load<TextAsset>("translations/fil").ToString());
        jv = JsonStringToArray(Resources.Load<TextAsset>("translations/jv").ToString());
        km = JsonStringToArray(Resources.Load<TextAsset>("translations/km").ToString());
        ne = JsonStringToArray(Resources.Load<TextAsset>("translations/ne").ToString());
        si = JsonStringToArray(Resources.Load<TextAsset>("translations/si").ToString());
        uk = JsonStringToArray(Resources.Load<TextAsset>("translations/uk").ToString());
        vi = JsonStringToArray(Resources.Load<TextAsset>("translations/vi").ToString());
        bg = JsonStringToArray(Resources.Load<TextAsset>("translations/bg").ToString());
    }

    /// <summary>
    /// Returns the text unchanged for language 0 or for unknown English text; otherwise it finds
    /// the English position and hands off to TranslateLimited.
    /// </summary>
    public string Translate(string stringToTranslate)
    {
        int LanguageInt;

        // If reading the preference or the Steam language index throws, English (0) is used.
        try
        {
            LanguageInt = Save.instance.PlayerPrefs.GetInt("Language", SteamManager.s_instance.GetLanguageIndex());
        }
        catch (Exception)
        {
            LanguageInt = 0;
        }



        // Index 0 is English, the source language, so the text passes through without a table
        // lookup.
        if (LanguageInt == 0)
        {
            return stringToTranslate;
        } 
        else
        {
            // Find the english text that corresponds with the text we want to translate.
            int englishIndex = FindEnglishIndex(stringToTranslate);

            // If there's no match, it's possible that the english text needs to be translated.
            // Add it to our list to be translated.
            if(englishIndex == -1)
            {
                // Checked first so each missing string is listed only once.
                if(!untranslatedList.Contains(stringToTranslate))
                {
                    untranslatedList.Add(stringToTranslate);
                }
                // Unknown text is returned unchanged rather than failing.
                return stringToTranslate;
            }
            else
            {
                return TranslateLimited(stringToTranslate, englishIndex, LanguageInt);
            }
        }
    }


    /// <summary>
    /// Language indices 1 to 11 select a table; any other index returns the input unchanged.
    /// Example: index 3 with englishIndex 12 returns fr[12].
    /// </summary>
    string TranslateLimited(string stringToTranslate, int englishIndex, int LanguageInt)
    {
        if (LanguageInt == 1)
        {
            return de[englishIndex];
        }
        if (LanguageInt == 2)
        {
            return es[englishIndex];
        }
        if (LanguageInt == 3)
        {
            return fr[englishIndex];
        }
        if (LanguageInt == 4)
        {
            // In Chinese results the full-width colon, exclamation mark, question mark,
            // parentheses and semicolon are replaced with ASCII ones.
            return zh_simplified[englishIndex].Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }
        if (LanguageInt == 5)
        {
            return zh_traditional[englishIndex].Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }
        if (LanguageInt == 6)
        {
            return ja[englishIndex];
        }
        if (LanguageInt == 7)
        {
            return ko[englishIndex];
        }
        if (LanguageInt == 8) // Turkce - Turkish
        {
            return tr[englishIndex];
        }
        if (LanguageInt == 9) // Portuguese - Brazil
        {
            return pt[englishIndex];
        }
        if (LanguageInt == 10) // Russian
        {
            return ru[englishIndex];
        }
        if (LanguageInt == 11) // Polish
        {
            return pl[englishIndex];
        }
        return stringToTranslate;
    }

    /// <summary>
    /// Linear search returning the first index whose English text matches, ignoring case and any
    /// backslashes on either side, or -1 when none match.
    /// </summary>
    int FindEnglishIndex(string stringToTranslate)
    {
        for (int i = 0; i < en.Length; i = i + 1)
        {
            if (String.Equals(en[i].Replace("\\", ""), stringToTranslate.Replace("\\", ""), StringComparison.OrdinalIgnoreCase))
            {
                return i;
            }

        }
        return -1;
    }

    /// <summary>
    /// Light parse of a flat JSON object of string values. Splitting on a quote followed by a comma
    /// gives one piece per entry, and each piece's value is the text after its first
    /// colon-space-quote, so values keep the file's key order and its escape backslashes.
    /// </summary>
    string[] JsonStringToArray(string jsonString)
    {
        string input = jsonString;
        string[] stringSeparators = new string[] { "\",", };
        string[] jsonArray = input.Split(stringSeparators, StringSplitOptions.None);
        string[] validArray = new string[jsonArray.Length];

        int i = 0;

        foreach (string token in jsonArray)
        {
            string[] innerStringSeparators = new string[] { ": \"" };

            string[] innerArray = token.Split(innerStringSeparators, StringSplitOptions.None);

            // A piece without the colon-space-quote separator has no second part and indexing
            // throws, so every entry must use that exact spacing; a value containing a quote
            // followed by a comma is split into two pieces.
            string arrayToken = innerArray[1];

            validArray[i] = arrayToken;

            i = i + 1;
        }


        return validArray;
    }

    /// <summary>
    /// Handles texts whose translations arrive as one localeText string split on &amp;&amp;. The
    /// slot order is Chinese simplified, Chinese traditional, Turkish, Japanese, Korean, German,
    /// Spanish, French, Portuguese and Russian, which differs from the language index order.
    /// </summary>
    public string TranslateSO(string defaultText, string localeText)
    {
        // Empty default text gives empty output in any language.
        if (defaultText == "")
        {
            return "";
        }

        // Stays 0 (English) if the Steam lookup throws; the exception is only logged.
        int defaultLanguageInt = 0;

        try
        {
            defaultLanguageInt = SteamManager.s_instance.GetLanguageIndex();
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }

        // A saved Language preference takes precedence over the Steam default.
        int LanguageInt = Save.instance.PlayerPrefs.GetInt("Language", defaultLanguageInt);

        string input = localeText;
        string[] stringSeparators = new string[] { "&&" };
        // If there are fewer slots than the chosen index needs, the lookup below throws; with ten
        // parts, language 3 returns part 7.
        string[] translationArray = input.Split(stringSeparators, StringSplitOptions.None);


        if (LanguageInt == 0)
        {
            // English output turns each /z marker into a comma.
            return defaultText.Replace("/z", ",");
        }

        if (LanguageInt == 1) // German
        {
            return translationArray[5];
        }
        if (LanguageInt == 2) // Spanish
        {
            return translationArray[6];
        }
        if (LanguageInt == 3) // French
        {
            return translationArray[7];
        }
        if (LanguageInt == 4) // Chinese - simplified
        {
            return translationArray[0].Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }
        if (LanguageInt == 5) // Chinese - traditional
        {
            return translationArray[1].Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }
        if (LanguageInt == 8) // Turkish
        {
            return translationArray[2];
        }
        if (LanguageInt == 7) // Korean
        {
            // Korean and Japanese get the same full-width punctuation replacement as Chinese here,
            // unlike in TranslateLimited.
            return translationArray[4].Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }
        if (LanguageInt == 6) // Japanese
        {
            return translationArray[3].Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }
        if (LanguageInt == 9) // Brazilian portugese
        {
            return translationArray[8];
        }
        if (LanguageInt == 10) // Russian
        {
            return translationArray[9];
        }
        // Not translated, return default text
        return defaultText.Replace("/z", ",");
    }

    /// <summary>
    /// Debug helper: pressing T logs the count, then a JSON-style block of the collected strings
    /// keyed by gui_ plus their list index.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            int i = 0;
            string text = "{\n";
            Debug.Log(untranslatedList.Count);

            for (; i < untranslatedList.Count; i++)
            {
                // Entries containing (*) are skipped, which leaves gaps in the gui_ numbering
                // because the key uses the list index.
                if (!untranslatedList[i].Contains("(*)"))
                {
                    // Quotes are escaped in the stored list entry itself, not only in the output.
                    untranslatedList[i] = untranslatedList[i].Replace("\"", "\\\"");
                    text = text + "\"gui_" + i + "\": \"" + untranslatedList[i] + "\",\n";
                }
            }

            text = text + "}";

            Debug.Log(text);



        }
    }
}
