/*
 * Keeps a TMP_Dropdown's option captions translated. The untranslated option texts are cached once
 * as source keys, and every refresh rewrites each caption from its cached key, so already
 * translated text is never fed back into the translator. Refresh runs on each enable and on each
 * value change, through a listener added with the cache and removed on destroy.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[DisallowMultipleComponent]
public class LocalizedDropdown : MonoBehaviour
{
    private readonly List<string> originalOptionTexts = new List<string>();

    [SerializeField]
    private TMP_Dropdown dropdown;

    private bool initialized;

    /// <summary>
    /// Editor callback that fills the reference when the component is added or reset.
    /// </summary>
    private void Reset()
    {
        dropdown = this.GetComponent<TMP_Dropdown>();
    }

    private void Awake()
    {
        if (!dropdown) { dropdown = this.GetComponent<TMP_Dropdown>(); }
        CacheOriginalOptionTextsIfNeeded();
    }

    private void OnEnable()
    {
        CacheOriginalOptionTextsIfNeeded();
        RefreshLocalization();
    }

    private void OnDestroy()
    {
        if (dropdown != null)
        {
            dropdown.onValueChanged.RemoveListener(OnDropdownValueChanged);
        }
    }

    private void CacheOriginalOptionTextsIfNeeded()
    {
        // The initialized flag makes caching and listener registration happen once, whichever of
        // Awake, OnEnable or RefreshLocalization gets here first.
        if (initialized || dropdown == null) return;

        originalOptionTexts.Clear();

        if (dropdown.options != null)
        {
            foreach (TMP_Dropdown.OptionData option in dropdown.options)
            {
                // Null options are cached as an empty key.
                originalOptionTexts.Add(option != null ? option.text : "");
            }
        }

        dropdown.onValueChanged.AddListener(OnDropdownValueChanged);
        initialized = true;
    }

    private void OnDropdownValueChanged(int _)
    {
        RefreshLocalization();
    }

    public void RefreshLocalization()
    {
        if (dropdown == null || dropdown.options == null) { return; }
        if (!initialized) { CacheOriginalOptionTextsIfNeeded(); }

        // Min guards against option lists changed after caching. With 5 options and 3 cached keys,
        // only the first 3 are translated and the rest keep their text.
        int count = Mathf.Min(dropdown.options.Count, originalOptionTexts.Count);
        for (int i = 0; i < count; i++)
        {
            dropdown.options[i].text = LocalizationManager.instance.Translate(originalOptionTexts[i]);
        }

        // Redraws the caption of the selected option with its new text.
        dropdown.RefreshShownValue();
    }
}
