/*
 * Keeps a TextMeshPro component's text in step with a LocalizationInfo and the current language.
 * Awake records the component's default alignment. Each SetLocalization overload stores the
 * selection and renders it through Localize. Start renders the inspector's type, ID and info only
 * if nothing has rendered yet. A language change re-renders at once while the component is active;
 * otherwise it is deferred to OnEnable. When the language is Arabic and the font asset is not
 * overridden by the parent, Localize also switches to right-to-left, may right-align, and resizes
 * the font.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TextLocalizer : MonoBehaviour
{
    /// <summary>
    /// Localize clears this flag, so an earlier SetLocalization call stops Start from replacing
    /// that text with the inspector selection.
    /// </summary>
    public bool                                   m_localizeAtStart = true;
    /// <summary>
    /// The inspector's id, type and info also act as the template when an Args-only
    /// LocalizationInfo is passed in.
    /// </summary>
    public int                                    id;
    public LocalizationManager.UtilityType        type;
    public UtilityLocalizationData.BaseLocalization.Info info = UtilityLocalizationData.BaseLocalization.Info.Name;
    public bool m_doParseLine               = true;
    public bool m_doParseInlineGraphics     = true;
    public bool m_supportsRTLAlignement;
    public bool m_forceArabicTutorialTextSize;

    public bool m_IsDialogue;

    private bool                                  m_initialized;

    private TMP_Text                             m_textPro;
    
    private LocalizationInfo                      m_selection;

    /// <summary>
    /// This is set when the language changes while the component is inactive; OnEnable then forces
    /// a re-render.
    /// </summary>
    private bool                                  m_languageUpdated;

    /// <summary>
    /// These defaults are captured in Awake and restored whenever the text is not displayed
    /// right-to-left or right alignment is unsupported.
    /// </summary>
    private TextAlignmentOptions                  m_defaultAlignment;
    private bool                                  m_defaultOverrideParentAlignment;

    /// <summary>
    /// This records that Arabic font sizes were applied, so that leaving Arabic resets them once.
    /// </summary>
    private bool                                  m_wasArabic;

    private void Awake()
    {
        InitTextMeshPro();
    }

    private void Start()
    {
        if (m_localizeAtStart)
        {
            // This picks the (UtilityType, int, Info) constructor with no arguments, producing a
            // Utility entry.
            SetLocalization(new LocalizationInfo(type, id, info));
        }
    }

    private void InitTextMeshPro()
    {
        m_textPro = GetComponent<TMP_Text>();
        if (m_textPro)
        {
            m_defaultAlignment               = m_textPro.alignment;
            m_defaultOverrideParentAlignment = m_textPro.OverrideParentTextAlignment;
        }
    }

    public void SetLocalization(ConversationsLocalizationData.TextID textID)
    {
        SetLocalization(new LocalizationInfo(textID));
    }

    public void SetLocalization(LocalizationInfo selection)
    {
        // An Args line keeps its arguments but takes its table, ID and field from this component's
        // inspector values.
        if (selection.LocType == LocalizationInfo.Type.Args)
        {
            selection = new LocalizationInfo(type, id, info, selection.Args);
        }
        
        m_selection       = selection;
        m_initialized     = true;
        
        Localize();
    }
    
    public void SetLocalization(LocalizationManager.UtilityType type, int id, UtilityLocalizationData.BaseLocalization.Info info, params object[] args)
    {
        SetLocalization(new LocalizationInfo(type, id, info, args));
    }

    public void SetLocalization(LocalizationSelection selection, params object[] args)
    {
        SetLocalization(new LocalizationInfo(selection, args));
    }
    
    private void OnEnable()
    {
        if (m_languageUpdated)
        {
            // The render is forced so that the font-size and alignment logic reruns even if the
            // string itself is unchanged.
            Localize(true);
            
            m_languageUpdated = false;
        }
    }

    public void LanguageUpdated(FoMLanguage newLanguage)
    {
        if (isActiveAndEnabled)
        {
            Localize(true);
        }
        else
        {
            m_languageUpdated = true;
        }
    }

    private void Localize(bool force = false)
    {
        // Nothing renders until a selection has been set. Before that, a language change only
        // updates alignment state through later calls.
        if (!m_initialized)
        {
            return;
        }

        if (m_textPro == null)
        {
            InitTextMeshPro();
        }
        
        if (m_textPro)
        { 
            string strText = m_selection.GetText(m_doParseLine, m_doParseInlineGraphics, ShouldFixArabic());
            
            UpdateRightToLeft();

            // The text and fonts are rewritten only when the string changed, unless force is set.
            // Direction and alignment are updated on every call.
            if (m_textPro.text != strText || force)
            {
                m_textPro.text = strText;

                if (ShouldFixArabic() && !m_IsDialogue)
                {
                    m_wasArabic = true;

                    // In Arabic (outside dialogue): tutorial text uses 29. Auto-sized text
                    // (fontSizeMax > 0) gets a max of 36 and size 34. Anything else uses 30.
                    if (m_forceArabicTutorialTextSize)
                    {
                        m_textPro.fontSize = 29;
                    }
                    else if (m_textPro.fontSizeMax > 0)
                    {
                        m_textPro.fontSizeMax = 36;
                        m_textPro.fontSize = 34;
                    }
                    else
                    {
                        m_textPro.fontSize = 30;
                    }
                }
                else if (m_wasArabic)
                {
                    // Leaving Arabic sets both max and size to 26, whatever they were before
                    // Arabic.
                    m_textPro.fontSizeMax = 26;
                    m_textPro.fontSize = 26;
                    m_wasArabic = false;
                }
            }
        }

        m_localizeAtStart = false;
    }

    private bool ShouldFixArabic()
    {
        // A component whose font asset is overridden by its parent gets no Arabic handling.
        return GameManager.Localization.CurrentLanguage == FoMLanguage.Arabic && !m_textPro.overrideParentFontAsset;
    }
    
    private void UpdateRightToLeft()
    {
        m_textPro.isRightToLeftText = ShouldFixArabic();
        
        // Right alignment is applied only to components that opt in; all others get their Awake
        // defaults back.
        if (m_textPro.isRightToLeftText && m_supportsRTLAlignement)
        {
            SetAlignementRight();
        }
        else
        {
            m_textPro.OverrideParentTextAlignment = m_defaultOverrideParentAlignment;
            m_textPro.alignment                   = m_defaultAlignment;
        }
    }

    private void SetAlignementRight()
    {
        // Only left-family alignments are mirrored. Centre, justified and already-right alignments
        // are left unchanged.
        switch (m_textPro.alignment)
        {
            case TextAlignmentOptions.TopLeft:
                m_textPro.OverrideParentTextAlignment = true;
                m_textPro.alignment = TextAlignmentOptions.TopRight;
                break;

            case TextAlignmentOptions.Left:
                m_textPro.OverrideParentTextAlignment = true;
                m_textPro.alignment = TextAlignmentOptions.Right;
                break;

            case TextAlignmentOptions.BottomLeft:
                m_textPro.OverrideParentTextAlignment = true;
                m_textPro.alignment = TextAlignmentOptions.BottomRight;
                break;

            case TextAlignmentOptions.BaselineLeft:
                m_textPro.OverrideParentTextAlignment = true;
                m_textPro.alignment = TextAlignmentOptions.BaselineRight;
                break;

            case TextAlignmentOptions.MidlineLeft:
                m_textPro.OverrideParentTextAlignment = true;
                m_textPro.alignment = TextAlignmentOptions.MidlineRight;
                break;
        }
    }

    /// <summary>
    /// This is an editor preview that reads the utility table directly with no argument formatting.
    /// It writes an empty string when the type or info is at its default or the entry is missing.
    /// The text is applied to both a TextMeshPro and a legacy Text component if either exists.
    /// </summary>
    public void EditorUpdateLocalization()
    {
        if (m_localizeAtStart)
        {
            string text = string.Empty;
            
            if (type != default(LocalizationManager.UtilityType) && 
                info != default(UtilityLocalizationData.BaseLocalization.Info))
            {
                UtilityLocalizationData.BaseLocalization local = LocalizationManager.UtilityData.GetLocalization(type, id);
                if (local != null)
                {
                    text = local.GetInfo(info);
                }
            }

            TMP_Text pro = GetComponent<TMP_Text>();
            if (pro != null)
            {
                pro.text = text;
            }

            Text unityText = GetComponent<Text>();
            if (unityText != null)
            {
                unityText.text = text;
            }
        }
    }
}
