// Plain stand-in for TextMeshPro (TMPro): the text components. They keep their text, colour, font
// and layout settings and draw nothing; textInfo counts the characters of the text as TextMeshPro
// would show them (rich-text tags take no place, a <sprite> tag is one character).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        string m_text = "";
        TMP_TextInfo m_textInfo;

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; m_textInfo = null; }
        }
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        public float fontSizeMax { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public bool OverrideParentTextAlignment { get; set; }
        public bool overrideParentFontAsset { get; set; }
        public bool isRightToLeftText { get; set; }
        public int maxVisibleCharacters { get; set; } = 99999;

        public TMP_TextInfo textInfo
        {
            get
            {
                if (m_textInfo == null) ForceMeshUpdate();
                return m_textInfo;
            }
        }

        // Lays the text out again: here, only the character list of textInfo is rebuilt.
        public void ForceMeshUpdate()
        {
            var characters = new List<TMP_CharacterInfo>();
            for (int i = 0; i < m_text.Length; i++)
            {
                int end = m_text[i] == '<' ? m_text.IndexOf('>', i) : -1;
                if (end > i)
                {
                    if (string.Compare(m_text, i + 1, "sprite", 0, 6, true) == 0) characters.Add(new TMP_CharacterInfo { character = '\u0000' });
                    i = end;
                    continue;
                }
                characters.Add(new TMP_CharacterInfo { character = m_text[i] });
            }
            m_textInfo = new TMP_TextInfo { characterCount = characters.Count, characterInfo = characters.ToArray() };
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
    }

    public struct TMP_CharacterInfo
    {
        public char character;
    }
}
