// Stand-in for TextMesh Pro: text components keep their text, colour and style; TMP_Dropdown keeps its
// options and value and fires onValueChanged as the package does. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512 }

    public enum TextAlignmentOptions { TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516, BottomLeft = 1025, Bottom = 1026, BottomRight = 1028 }

    public class TMP_FontAsset : ScriptableObject { }

    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        [SerializeField] FontStyles m_fontStyle;
        [SerializeField] float m_fontSize = 36f;
        [SerializeField] TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] bool m_enableAutoSizing;
        [SerializeField] TMP_FontAsset m_fontAsset;

        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public FontStyles fontStyle { get => m_fontStyle; set => m_fontStyle = value; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public TextAlignmentOptions alignment { get => m_textAlignment; set => m_textAlignment = value; }
        public bool enableAutoSizing { get => m_enableAutoSizing; set => m_enableAutoSizing = value; }
        public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }
        public bool richText { get; set; } = true;
        public int maxVisibleCharacters { get; set; } = 99999;
        public float alpha { get => color.a; set => color = new Color(color.r, color.g, color.b, value); }
        public void SetText(string sourceText) => text = sourceText;
        /// <summary>
        /// Does nothing here; TextMesh Pro rebuilds the text mesh and its textInfo on this call.
        /// </summary>
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false) { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text = "";
            [SerializeField] Sprite m_Image;

            public OptionData() { }
            public OptionData(string text) => m_Text = text;
            public OptionData(string text, Sprite image)
            {
                m_Text = text;
                m_Image = image;
            }

            public string text { get => m_Text; set => m_Text = value; }
            public Sprite image { get => m_Image; set => m_Image = value; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] TMP_Text m_CaptionText;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options { get => m_Options; set => m_Options = value; }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public TMP_Text captionText { get => m_CaptionText; set => m_CaptionText = value; }

        /// <summary>Clamped to the options; setting a new value refreshes the caption and raises onValueChanged.</summary>
        public int value
        {
            get => m_Value;
            set => Set(value, true);
        }

        public void SetValueWithoutNotify(int input) => Set(input, false);

        void Set(int input, bool notify)
        {
            // The input is clamped before the compare. With three options and value 2, setting 7
            // gives 2 and raises nothing, whereas TMP_Dropdown compares the raw 7, then clamps and
            // raises onValueChanged(2). With no options this sets 0, where TMP_Dropdown ignores
            // the set while playing.
            int v = Mathf.Clamp(input, 0, Math.Max(0, m_Options.Count - 1));
            if (m_Value == v)
                return;
            m_Value = v;
            RefreshShownValue();
            if (notify)
                m_OnValueChanged.Invoke(v);
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText != null)
                m_CaptionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : "";
        }

        public void AddOptions(List<string> options) => m_Options.AddRange(options.Select(o => new OptionData(o)));

        public void AddOptions(List<OptionData> options) => m_Options.AddRange(options);

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }
    }
}
