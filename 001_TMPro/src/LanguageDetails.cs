/*
 * Describes one language: its enum value, its display name and its title font. The LanguagePackage
 * with body fonts and conversation settings is loaded lazily on first access. The package comes
 * from the assigned AssetBundle when one is set, and otherwise from Resources.
 */
using UnityEngine;
using TMPro;
using System;

[CreateAssetMenu(fileName = "LanguageDetails", menuName = "FoM/Language/Details")]
public class LanguageDetails : ScriptableObject
{
    [SerializeField]
    private FoMLanguage m_language;
    public FoMLanguage Language => m_language;

    [SerializeField]
    private string m_name;
    public string Name => m_name;

    [SerializeField]
    private TMP_FontAsset m_titleFont;
    public TMP_FontAsset TitleFont => m_titleFont;

    /// <summary>
    /// NonSerialized, so the package is always resolved at runtime and never stored in the asset.
    /// </summary>
    [NonSerialized]
    public LanguagePackage m_package;

    /// <summary>
    /// Font, FontGlow, Utility and Conversations all go through Package, so reading any of them can
    /// trigger the load.
    /// </summary>
    public LanguagePackage Package => GetLanguagePackage();
    public TMP_FontAsset Font => Package.m_font;
    public TMP_FontAsset FontGlow => Package.m_fontGlow;
    public GlobalConversationSettings.UtilitySettings Utility => Package.m_utility;
    public GlobalConversationSettings.ConversationSettings Conversations => Package.m_conversations;

    private AssetBundle m_languageBundle;
    public AssetBundle LanugageBundle => m_languageBundle;

    /// <summary>
    /// Call this before the package is first accessed. A package that is already cached is not
    /// reloaded from the new bundle.
    /// </summary>
    public void SetBundle(AssetBundle bundle)
    {
        m_languageBundle = bundle;
    }

    public LanguagePackage GetLanguagePackage()
    {
        if (!m_package)
            LoadLanguagePackage();

        return m_package;
    }

    /// <summary>
    /// The asset is named after the language enum's text. When loading fails, m_package stays null
    /// and the load is tried again on the next access.
    /// </summary>
    private void LoadLanguagePackage()
    {
        if (m_languageBundle)
        {
            m_package = m_languageBundle.LoadAsset<LanguagePackage>(m_language.ToString());
        }
        else
        {
            m_package = Resources.Load<LanguagePackage>("GameContent/Languages/Packages/" + m_language.ToString());
        }
    }
}
