/*
 * Describes one piece of displayable text and builds its final string on request. The source can
 * be a dialog line, a utility localization entry, literal raw text, nothing, or just a set of
 * format arguments. GetText resolves this line's own text through GameManager.TextManager, or
 * returns the raw or empty string. It then optionally reorders characters for Arabic display and
 * wraps the result in a prefix and suffix. Lines added with AddLine are rendered recursively and
 * joined with FoMRichText.SystemNewLine. An empty line that receives a sub-line takes on that
 * line's contents instead of keeping it as a child.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationInfo
{
    /// <summary>
    /// Args carries only format arguments. It has no case in GetLocalizedText, and
    /// TextLocalizer.SetLocalization swaps it for a Utility entry before rendering.
    /// </summary>
    public enum Type
    {
        Dialog,
        Utility,
        Args,
        Empty,
        Raw
    }

    private Type m_type        = Type.Utility;
    private ConversationsLocalizationData.TextID m_textID;
    private int                              m_id;
    private LocalizationManager.UtilityType  m_utilityType;
    /// <summary>
    /// The Utility constructors overwrite this default; it stays Name only on the Raw, Args, Empty
    /// and Dialog paths, where it is not read.
    /// </summary>
    private UtilityLocalizationData.BaseLocalization.Info m_info = UtilityLocalizationData.BaseLocalization.Info.Name;
    private object[]                         m_args;
    /// <summary>
    /// These are added after the Arabic reordering in GetInternalText, so they are never reordered
    /// themselves.
    /// </summary>
    public string                           m_prefix;
    public string                            m_suffix;

    private List<LocalizationInfo>               m_subLines;
    private bool m_stringFormatting;

    private string                           m_rawText;

    public LocalizationInfo()
    {
        m_type = Type.Empty;
    }
    
    /// <summary>
    /// A single string argument binds here rather than to the params object[] overload, so new
    /// LocalizationInfo("x") is Raw text and not an Args line.
    /// </summary>
    public LocalizationInfo(string text)
    {
        m_type     = Type.Raw;
        m_rawText  = text;
    }
    
    public LocalizationInfo(params object[] args)
    {
        m_args = args;
        m_type = Type.Args;
    }
    
    /// <summary>
    /// A bare int is taken as an ID in the Utility table, read with Info.Text. For example, new
    /// LocalizationInfo(12, a) looks up Utility entry 12's text with argument a.
    /// </summary>
    public LocalizationInfo(int type, params object[] args) : this(LocalizationManager.UtilityType.Utility, type, UtilityLocalizationData.BaseLocalization.Info.Text, args)
    {
    }
    
    public LocalizationInfo(UtilityTextManager.UtilityType type, params object[] args) : this(LocalizationManager.UtilityType.Utility, (int)type, UtilityLocalizationData.BaseLocalization.Info.Text, args)
    {
    }
    
    public LocalizationInfo(UtilityTextManager.UtilityType type, UtilityLocalizationData.BaseLocalization.Info info, params object[] args) : this(LocalizationManager.UtilityType.Utility, (int)type, info, args)
    {
    }
    
    public LocalizationInfo(LocalizationSelection selection, params object[] args) : this(selection.UtilityType, selection.ID, selection.Info, args)
    {
    }
    
    /// <summary>
    /// With stringFormatter set, Utility rendering goes through GetLocalizationFormatted, which
    /// receives no parseLine flag.
    /// </summary>
    public LocalizationInfo(LocalizationSelection selection, bool stringFormatter, params object[] args) : this(selection.UtilityType, selection.ID, selection.Info, args)
    {
        m_stringFormatting = stringFormatter;
    }
    
    /// <summary>
    /// This is the constructor that every Utility-typed overload ends in.
    /// </summary>
    public LocalizationInfo(LocalizationManager.UtilityType type, int id, UtilityLocalizationData.BaseLocalization.Info info, params object[] args)
    {
        m_utilityType = type;
        m_id          = id;
        m_info        = info;

        m_args = args;

        m_type = Type.Utility;
    }
    
    public LocalizationInfo(ConversationsLocalizationData.TextID textID, params object[] args)
    {
        m_textID = textID;
        m_args   = args;
        m_type   = Type.Dialog;
    }

    public Type LocType
    {
        get
        {
            return m_type;
        }
    }
    
    public ConversationsLocalizationData.TextID TextID
    {
        get
        {
            return m_textID;
        }
    }
    
    public int ID
    {
        get
        {
            return m_id;
        }
    }
    
    public LocalizationManager.UtilityType UtilityType
    {
        get
        {
            return m_utilityType;
        }
    }
    
    public UtilityLocalizationData.BaseLocalization.Info Info
    {
        get
        {
            return m_info;
        }
    }
    
    public object[] Args
    {
        get
        {
            return m_args;
        }
    }
    
    public string GetText(bool parseLine          = true,
                          bool parseInlineGraphics = true,
                          bool fixArabic          = false)
    {
        // Sub-lines exist only after AddLine was called on a non-empty line, or after they were
        // copied in by AddToThis.
        if (m_subLines != null)
        {
            string returnString = string.Empty;

            // Empty and Args lines add no text of their own. Their sub-lines still start with a
            // newline, so the result begins with a line break.
            if (m_type != Type.Empty && 
                m_type != Type.Args)
            {
                returnString += GetInternalText(parseLine, parseInlineGraphics, fixArabic);
            }

            for (int i = 0; i < m_subLines.Count; i++)
            {
                // Each sub-line renders with the same flags, including its own sub-lines. For
                // example, line A with sub-line B gives "A" + SystemNewLine + "B".
                returnString += FoMRichText.SystemNewLine + m_subLines[i].GetText(parseLine, parseInlineGraphics, fixArabic);
            }

            return returnString;
        }

        return GetInternalText(parseLine, parseInlineGraphics, fixArabic);
    }

    private string GetInternalText(bool parseLine,
                                   bool parseInlineGraphics,
                                   bool fixArabic)
    {
        string strText = GetLocalizedText(parseLine, parseInlineGraphics);

        if (fixArabic)
        {
            // The character reorder runs first, with brackets mirrored, and its output is then
            // passed to EasyArabicCore.CorrectString.
            strText = EasyAlphabetArabic.EasyArabicCore.CorrectString(FixArabicDirection(strText, true), 0);
        }

        if (!string.IsNullOrEmpty(m_prefix))
        {
            strText = m_prefix + strText;
        }

        if (!string.IsNullOrEmpty(m_suffix))
        {
            strText = strText + m_suffix;
        }

        return strText;
    }

    private string GetLocalizedText(bool parseLine,
                                    bool parseInlineGraphics)
    {
        switch (m_type)
        {
            case Type.Dialog:
                // Dialog text is the TextID's text string formatted with the stored arguments by
                // the text manager.
                return GameManager.TextManager.GetFormattedDialog(m_textID.GetText(), m_args);
            
            case Type.Utility:
                if (m_stringFormatting)
                {
                    return GameManager.TextManager.GetLocalizationFormatted(m_utilityType, m_id, m_info, parseInlineGraphics, m_args);
                }
                
                return GameManager.TextManager.GetLocalization(m_utilityType, m_id, m_info, parseLine, parseInlineGraphics, m_args);
            
            case Type.Empty:
                return string.Empty;
            
            case Type.Raw:
                return m_rawText;
                
        }

        // Reached only by Args, the one enum value without a case above.
        return "No Type";
    }

    public void AddLine(LocalizationInfo newLine)
    {
        // On a line that already has content, the new line becomes a child rendered after it. An
        // Empty line is overwritten instead, so no blank first line appears.
        if (m_type != Type.Empty)
        {
            if (m_subLines == null)
            {
                m_subLines = new List<LocalizationInfo>();
            }

            m_subLines.Add(newLine);
        }
        else
        {
            // Replace us with the other type since we were adding a subline to an empty line.
            AddToThis(newLine);
        }
    }

    /// <summary>
    /// The string formatting flag is not copied. The sub-line list is shared with newLine, not
    /// copied.
    /// </summary>
    private void AddToThis(LocalizationInfo newLine)
    {
        m_type          = newLine.m_type;
        m_textID        = newLine.m_textID;
        m_id            = newLine.m_id;
        m_utilityType   = newLine.m_utilityType;
        m_info          = newLine.m_info;
        m_args          = newLine.m_args;
        m_prefix        = newLine.m_prefix;
        m_suffix        = newLine.m_suffix;
        m_subLines      = newLine.m_subLines;
        m_rawText       = newLine.m_rawText;
    }

    private string FixArabicDirection(string text,
                                      bool reverseBrackets = false)
    {
        // Every input character ends up in letters exactly once, so letters.Count equals i when
        // step i begins.
        List<char> letters = new List<char>();

        char[] textChars = text.ToCharArray();

        bool rtagOpen = false;
        bool rtlOpen  = false;
        // openCharIndex marks where the current run of non-right-to-left characters began. Each
        // later character of that run is inserted there, ahead of the earlier ones.
        int openCharIndex = 0;

        for (int i = 0; i < textChars.Length; i++)
        {
            // Bracket mirroring happens before classification. Brackets count as punctuation, so
            // IsRTL treats them as right-to-left and they end runs.
            if (reverseBrackets)
            {
                if (textChars[i] == '(')
                {
                    textChars[i] = ')';
                }
                else if (textChars[i] == ')')
                {
                    textChars[i] = '(';
                }
                else if (textChars[i] == '[')
                {
                    textChars[i] = ']';
                }
                else if (textChars[i] == ']')
                {
                    textChars[i] = '[';
                }
            }
            
            // Inside a rich-text tag, characters are appended in their original order until '>',
            // so tags stay intact and readable.
            if (rtagOpen)
            {
                letters.Add(textChars[i]);

                if (textChars[i] == '>')
                {
                    rtagOpen = false;
                }
            }
            else if (rtlOpen)
            {
                // A tag opening inside a run ends the run and starts tag copying.
                if (textChars[i] == '<')
                {
                    rtlOpen  = false;
                    rtagOpen = true;
                    letters.Add(textChars[i]);
                }
                else if (!IsRTL(textChars[i]))
                {
                    // Inserting at the run start reverses the run. For "ab." the steps are [a],
                    // then [b,a], and then '.' (punctuation counts as right-to-left) is appended,
                    // giving "ba.".
                    letters.Insert(openCharIndex, textChars[i]);
                }
                else
                {
                    rtlOpen = false;
                    letters.Add(textChars[i]);
                }
            }
            else if (textChars[i] == '<')
            {
                rtagOpen = true;
                letters.Add(textChars[i]);
            }
            else if (!IsRTL(textChars[i]))
            {
                // Because letters.Count equals i here, inserting at i appends the first character
                // of a new run.
                rtlOpen        = true;
                openCharIndex = i;
                letters.Insert(openCharIndex, textChars[i]);   
            }
            else
            {
                letters.Add(textChars[i]);
            }
        }

        return new string(letters.ToArray());
    }

    private bool IsRTL(char c)
    {
        // Punctuation counts as right-to-left in every case. Spaces are not punctuation, so they
        // join runs of non-right-to-left characters.
        if (char.IsPunctuation(c))
        {
            return true;
        }
        
        // The code value is tested against fixed lists. Below 2143 it uses the first list; from
        // 2143 to 8207 only 8207 matches; from 8208 to 64284 nothing matches; from 64285 upward it
        // uses the second list.
        if (c >= 1470 && c <= 68479)
        {
            if (c < 2143)
            {
                if (c == 1470 ||
                    c == 1472 ||
                    c == 1475 ||
                    c == 1478 ||
                    (c >= 1488 && c <= 1514) ||
                    (c >= 1520 && c <= 1524) ||
                    c == 1544 ||
                    c == 1547 ||
                    c == 1549 ||
                    c == 1563 ||
                    (c >= 1536 && c <= 1791) ||
                    (c >= 1566 && c <= 1610) ||
                    (c >= 1645 && c <= 1647) ||
                    (c >= 1649 && c <= 1749) ||
                    (c >= 1765 && c <= 1766) ||
                    (c >= 1774 && c <= 1775) ||
                    (c >= 1786 && c <= 1805) ||
                    c == 1808 ||
                    (c >= 1810 && c <= 1839) ||
                    (c >= 1869 && c <= 1957) ||
                    c == 1969 ||
                    (c >= 1984 && c <= 2026) ||
                    (c >= 2036 && c <= 2037) ||
                    c == 2042 ||
                    (c >= 2048 && c <= 2069) ||
                    c == 2074 ||
                    c == 2084 ||
                    c == 2088 ||
                    (c >= 2096 && c <= 2110) ||
                    (c >= 2112 && c <= 2136) ||
                    c == 2142)
                {
                    return true;
                }
            }
            else if (c < 8208)
            {
                if (c == 8207)
                {
                     return true;
                }
                
            }
            else if (c >= 64285)
            {
                if (c == 64285 ||
                    (c >= 64287 && c <= 64296) ||
                    (c >= 64298 && c <= 64310) ||
                    (c >= 64312 && c <= 64316) ||
                    c == 64318 ||
                    (c >= 64320 && c <= 64321) ||
                    (c >= 64323 && c <= 64324) ||
                    (c >= 64326 && c <= 64449) ||
                    (c >= 64467 && c <= 64829) ||
                    (c >= 64848 && c <= 64911) ||
                    (c >= 64914 && c <= 64967) ||
                    (c >= 65008 && c <= 65020) ||
                    (c >= 65136 && c <= 65140) ||
                    (c >= 65142 && c <= 65276) ||
                    (c >= 67584 && c <= 67589) ||
                    c == 67592 ||
                    (c >= 67594 && c <= 67637) ||
                    (c >= 67639 && c <= 67640) ||
                    c == 67644 ||
                    (c >= 67647 && c <= 67669) ||
                    (c >= 67671 && c <= 67679) ||
                    (c >= 67840 && c <= 67867) ||
                    (c >= 67872 && c <= 67897) ||
                    c == 67903 ||
                    c == 68096 ||
                    (c >= 68112 && c <= 68115) ||
                    (c >= 68117 && c <= 68119) ||
                    (c >= 68121 && c <= 68147) ||
                    (c >= 68160 && c <= 68167) ||
                    (c >= 68176 && c <= 68184) ||
                    (c >= 68192 && c <= 68223) ||
                    (c >= 68352 && c <= 68405) ||
                    (c >= 68416 && c <= 68437) ||
                    (c >= 68440 && c <= 68466) ||
                    (c >= 68472 && c <= 68479))
                {
                    return true;
                }
            }
        }

        return false;
    }
}
