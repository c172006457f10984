/*
 * Loads language descriptions from StreamingAssets bundles and from Resources, picks a current
 * language and a fallback language, and serves text lookups that try the current language first
 * and then the fallback. Each language's data is built by parsing its conversation text files and
 * its semicolon-separated utility tables. The detail list, both language data objects and the
 * instance are static, so the static lookups work before or without a scene instance. StartManager
 * must fill the detail list before InitLanguages runs, because language selection checks that
 * list. InitLoadSettings may then switch to a saved language.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using TMPro;

public class LocalizationManager : BaseGameManager
{
    /// <summary>
    /// GetUtilityData walks every value here except Non through Enum.GetValues. Each value,
    /// including the gap-jumped Info_Lines and Credits, gets its own file lookup.
    /// </summary>
    public enum UtilityType { Non, Characters, Utility, Abilities, Statuses, Items, Stats, Monolouges, Stances, GUI, Locations, Journal, Ghosts, Info_Lines = 20, Credits }

    public FoMLanguage CurrentLanguage { get { return currentLanguage; } }

    /// <summary>
    /// Set only when SetLanguage actually changes language. Save uses it to decide whether to store
    /// the language at all.
    /// </summary>
    private bool m_customizedLanguage = false;

    /// <summary>
    /// If main data is still null, these accessors call Reload. That picks the debug or fallback
    /// language, not the saved or system one.
    /// </summary>
    public static ConversationsLocalizationData ConversationData { get { if (m_mainLanguageData == null) Reload(); return m_mainLanguageData.ConversationData; } }
    public static UtilityLocalizationData UtilityData { get { if (m_mainLanguageData == null) Reload(); return m_mainLanguageData.UtilityData; } }

    private FoMLanguage currentLanguage = FoMLanguage.English;

    /// <summary>
    /// When the current language equals the fallback language, both fields hold the same object.
    /// </summary>
    private static LanguageData m_mainLanguageData = null;
    private static LanguageData m_fallbackLanguageData = null;

    /// <summary>
    /// Assigned in StartManager. The static GetLocalization and GetLocalizationIDInfo route through
    /// it when it is set, so the fallback rules apply.
    /// </summary>
    private static LocalizationManager instance;

    private const string m_errorText = "ERROR!";

    /// <summary>
    /// Both flags are toggled from the debug window. With m_useLocalizedText off, conversation
    /// lookups return the not-found message and utility lookups return an empty string.
    /// </summary>
    public bool m_useFallBackLanguage = true;
    public bool m_useLocalizedText = true;

    /// <summary>
    /// Order matters: instance is set first, then details are loaded, and only then is a language
    /// chosen, because InitLanguages relies on LanguageExists.
    /// </summary>
    public override void StartManager()
    {
        base.StartManager();
        instance = this;
        LoadLanguages();
        InitLanguages();
    }


    private void LoadLanguages()
    {
        // Bundle details are added before Resources details, and AddDetails ignores a language
        // already present. A bundle therefore wins over a Resources asset for the same language.
        m_languageDetails.Clear();
        if (GameManager.Instance.PlatformSettings.m_languageBundlesIncluded)
            LoadAllStreamingAssetsBundle();

        // Resources details pass through ShouldAddDetails. Bundle details go straight to
        // AddDetails and are not filtered by build config.
        foreach (LanguageDetails detail in Resources.LoadAll<LanguageDetails>("GameContent/Languages/Details"))
            AddDetailsVerified(detail);
    }

    private void LoadAllStreamingAssetsBundle()
    {
        // Any exception ends bundle loading silently. Details added up to that point stay in the
        // list.
        try
        {
            string streamPath = System.IO.Path.Combine(Application.streamingAssetsPath, "Languages");
            string combinedPath = System.IO.Path.Combine(streamPath, "language_bundle");
            if (System.IO.File.Exists(combinedPath))
            {
                AssetBundle loadedAssetBundle = AssetBundle.LoadFromFile(combinedPath);
                if (loadedAssetBundle)
                {
                    string commonPath = "languages/common";
                    combinedPath = System.IO.Path.Combine(streamPath, commonPath);
                    // The common bundle stays loaded without a reference, so language bundles that
                    // share assets from it can resolve them.
                    AssetBundle.LoadFromFile(combinedPath);
                    // The main bundle of a Unity build stores its manifest under this fixed asset
                    // name. The manifest lists every bundle name.
                    AssetBundleManifest manifest = loadedAssetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                    if (manifest)
                    {
                        string[] bundlePaths = manifest.GetAllAssetBundles();
                        for (int i = 0; i < bundlePaths.Length; i++)
                        {
                            // The common bundle is skipped because it was already loaded above.
                            if (bundlePaths[i] != commonPath)
                            {
                                combinedPath = System.IO.Path.Combine(streamPath, bundlePaths[i]);
                                loadedAssetBundle = AssetBundle.LoadFromFile(combinedPath);

                                if (loadedAssetBundle)
                                    AddLanguageBundle(loadedAssetBundle);
                            }
                        }
                    }
                }
            }
        }
        catch { }
    }

    private void InitLanguages()
    {
        // Starts from the fallback language and replaces it only with an auto-detected system
        // language that has details.
        FoMLanguage preferredLanguage = DatabaseLoader.GlobalConversationSettings.m_fallbackLanguage;


        if (GameManager.Instance.PlatformSettings.m_autoDetectPlatformLanguage)
        {
            // Variants are normalised first. For example, ChineseTraditional becomes
            // ChineseSimplified before the existence check.
            FoMLanguage convertedSystemLanguage = ConvertSystemLanguage(GameManager.SocialManager.System.GetSystemLanguage());
            if (LanguageExists(convertedSystemLanguage))
            {
                preferredLanguage = convertedSystemLanguage;
            }
        }

        currentLanguage = preferredLanguage;


        // CreateLanguage returns an empty LanguageData when the language has no details or
        // package, so this never yields null.
        m_mainLanguageData = CreateLanguage(currentLanguage);


        // Reusing the same object avoids parsing the same files twice.
        if (currentLanguage == DatabaseLoader.GlobalConversationSettings.m_fallbackLanguage)
            m_fallbackLanguageData = m_mainLanguageData;
        else
            m_fallbackLanguageData = CreateLanguage(DatabaseLoader.GlobalConversationSettings.m_fallbackLanguage);

        // Update Languages
        UpdateFont();
    }

    private static void AddDetailsVerified(LanguageDetails languageDetails)
    {
        if (ShouldAddDetails(languageDetails))
            AddDetails(languageDetails);
    }
    private static void AddDetails(LanguageDetails languageDetails)
    {
        // Duplicates by language are dropped, so the first detail added for a language is kept.
        if (!LanguageExists(languageDetails.Language))
        {
            m_languageDetails.Add(languageDetails);
            // The list is re-sorted by Name after each add. The debug list and CycleLanguage
            // follow this alphabetical order.
            m_languageDetails.Sort((LanguageDetails x, LanguageDetails y) => x.Name.CompareTo(y.Name));
        }
    }
    private static bool ShouldAddDetails(LanguageDetails languageDetails)
    {
        // The fallback language is always accepted, even when the build config has it disabled.
        if (languageDetails.Language == DatabaseLoader.GlobalConversationSettings.m_fallbackLanguage)
            return true;

        return BuildConfig.IsLanguageEnabled(languageDetails.Language);
    }

    private static List<LanguageDetails> m_languageDetails = new List<LanguageDetails>();
    public void AddLanguageBundle(AssetBundle bundle)
    {
        LanguageDetails[] bundleDetails = bundle.LoadAllAssets<LanguageDetails>();
        // A bundle is used only if it holds exactly one LanguageDetails. Zero or several means it
        // is ignored.
        if (bundleDetails.Length == 1)
        {
            LanguageDetails assetBundleDetail = bundleDetails[0];
            assetBundleDetail.SetBundle(bundle);
            AddDetails(assetBundleDetail);
        }
    }

    private FoMLanguage ConvertSystemLanguage(FoMLanguage systemLanguage)
    {
        // Chinese variants collapse to ChineseSimplified and Portuguese variants to
        // PortugueseBrazil. Every other language, Afrikaans included, is returned unchanged.
        switch (systemLanguage)
        {
            case FoMLanguage.ChineseSimplified:
            case FoMLanguage.ChineseTraditional:
            case FoMLanguage.Chinese:
                return FoMLanguage.ChineseSimplified;
            case FoMLanguage.PortugueseBrazil:
            case FoMLanguage.Portuguese:
                return FoMLanguage.PortugueseBrazil;
            case FoMLanguage.Afrikaans:
                return systemLanguage;
        }

        return systemLanguage;
    }

    public override void InitLoadSettings()
    {
        base.InitLoadSettings();

        // The saved language is applied only when the option is enabled, settings exist, and the
        // save has content for a known language. SetLanguage then flags it as customized, so Save
        // writes it back.
        if (GameManager.Instance.PlatformSettings.m_languageOptionEnabled
            && GameManager.SaveGame.HasSettingsData)
        {
            LanguageSave langData = GameManager.SaveGame.SettingsContent.LanguageSave;
            if (langData != null
                && langData.HasContent
                && LanguageEnabled(langData.Language))
            {
                SetLanguage(langData.Language);
            }
        }
    }


    public static LanguageDetails GetLanguageDetails(FoMLanguage language)
    {
        // Linear search that returns the first match, or null. LanguageExists and the
        // Get*Localization helpers build on it.
        for (int i = 0; i < m_languageDetails.Count; i++)
        {
            if (m_languageDetails[i].Language == language)
                return m_languageDetails[i];
        }
        return null;
    }
    public static LanguageData CreateLanguage(FoMLanguage language)
    {
        LanguageDetails languageDetails = GetLanguageDetails(language);
        if (languageDetails)
        {
            LanguagePackage languagePackage = languageDetails.GetLanguagePackage();
            if (languagePackage)
                return new LanguageData(GetConversationSettings(languagePackage.m_conversations), GetUtilityData(languagePackage.m_utility), languageDetails);
        }
        return new LanguageData();
    }

    public static List<LanguageDetails> GetAvailableLanguages()
    {
        return m_languageDetails;
    }

    public static void Reload()
    {
        FoMLanguage debugLanguage = DatabaseLoader.GlobalConversationSettings.m_debugSystemLanguage;
        if (!LanguageExists(debugLanguage))
            debugLanguage = DatabaseLoader.GlobalConversationSettings.m_fallbackLanguage;
        // If neither the debug language nor the fallback has details, the result is English,
        // whether English exists or not. A missing English yields empty data.
        if (!LanguageExists(debugLanguage)
            && debugLanguage != FoMLanguage.English)
            debugLanguage = FoMLanguage.English;

        // Only the main data is replaced. The fallback data keeps whatever InitLanguages set, or
        // stays null.
        m_mainLanguageData = CreateLanguage(debugLanguage);

        // Fonts are only pushed while playing, not when Reload runs from the editor.
        if (Application.isPlaying)
            UpdateFont();
    }

    public static bool LanguageExists(FoMLanguage language)
    {
        return GetLanguageDetails(language) != null;
    }

    public static bool LanguageEnabled(FoMLanguage language)
    {
        return LanguageExists(language);
    }
    public static GlobalConversationSettings.ConversationSettings GetConversationLocalization(FoMLanguage language)
    {
        if (LanguageExists(language))
            return GetLanguageDetails(language).Conversations;
        return null;
    }

    public static GlobalConversationSettings.UtilitySettings GetUtilityLocalization(FoMLanguage language)
    {
        if (LanguageExists(language))
            return GetLanguageDetails(language).Utility;
        return null;
    }

    public TMP_FontAsset GetFallBackFont()
    {
        // Requires InitLanguages to have set the fallback data first.
        return m_fallbackLanguageData.Details.Font;
    }

    /// <summary>
    /// Each font parent takes the main language's font, or else the fallback's. If neither is
    /// valid, the parent keeps its current font.
    /// </summary>
    private static void UpdateFont()
    {
        FontAssetParent mainFont = DatabaseLoader.GlobalConversationSettings.FontParent;
        if (mainFont)
        {
            TMP_FontAsset validFont = GetMainFont();
            if (validFont)
                mainFont.SetFont(validFont);
        }

        FontAssetParent glowFont = DatabaseLoader.GlobalConversationSettings.FontGlowParent;
        if (glowFont)
        {
            TMP_FontAsset validFont = GetGlowFont();
            if (validFont)
                glowFont.SetFont(validFont);
        }
    }
    private static TMP_FontAsset GetGlowFont()
    {
        // Assumes main data is set. Both callers, InitLanguages and Reload, assign it before
        // calling UpdateFont.
        if (m_mainLanguageData.HasValidGlowFont)
            return m_mainLanguageData.Details.FontGlow;
        if (m_fallbackLanguageData != null && m_fallbackLanguageData.HasValidGlowFont)
            return m_fallbackLanguageData.Details.FontGlow;
        return null;
    }
    private static TMP_FontAsset GetMainFont()
    {
        if (m_mainLanguageData.HasValidFont)
            return m_mainLanguageData.Details.Font;
        if (m_fallbackLanguageData != null && m_fallbackLanguageData.HasValidFont)
            return m_fallbackLanguageData.Details.Font;
        return null;
    }

    public bool SetLanguage(FoMLanguage newLanguage)
    {
        // Selecting the current language again rebuilds nothing and returns false. Only the main
        // data is rebuilt; the fallback stays as it is.
        if (currentLanguage != newLanguage)
        {
            currentLanguage = newLanguage;
            m_mainLanguageData = CreateLanguage(currentLanguage);
            UpdateLanguage();
            m_customizedLanguage = true;
            return true;
        }
        return false;
    }

    public void UpdateLanguage()
    {
        // FindObjectsOfTypeAll also returns inactive localizers, so hidden UI is refreshed too.
        TextLocalizer[] localizers = Resources.FindObjectsOfTypeAll<TextLocalizer>();
        for (int i = 0; i < localizers.Length; i++)
            localizers[i].LanguageUpdated(currentLanguage);
        UpdateFont();
    }

    public string GetConversationLine(ConversationsLocalizationData.TextID textID, string optionID)
    {
        string returnValue = null;
        if (m_useLocalizedText)
        {
            // Chain: main language, then the fallback if enabled and main gave null or empty, then
            // the not-found message. For example, if main has no line and fallback is off, the
            // result is the formatted message with the ID and option.
            returnValue = m_mainLanguageData.GetLine(textID, optionID);
            if (string.IsNullOrEmpty(returnValue))
            {
                if (m_useFallBackLanguage)
                {
                    returnValue = m_fallbackLanguageData.GetLine(textID, optionID);
                }
            }
        }
        if (string.IsNullOrEmpty(returnValue))
            returnValue = string.Format("Dialog Not Found: {0} Option: {1}", textID.ToString(), optionID);

        return returnValue;
    }

    public string FindLocalizationInfo(UtilityType type, UtilityLocalizationData.BaseLocalization.Info info, string text)
    {
        // Reverse lookup. The text is located by content in the fallback tables, then the same
        // ID's field is read from the main language. A negative ID, or no main entry, returns the
        // input text unchanged.
        int originalID = m_fallbackLanguageData.FindLocalization(type, text, info);
        if (originalID >= 0)
        {
            UtilityLocalizationData.BaseLocalization localizationInfo = m_mainLanguageData.GetLocalization(type, originalID);
            if (localizationInfo != null)
                text = localizationInfo.GetInfo(info);
        }
        return text;
    }

    public string GetLocalizationInfo(int id, UtilityType type, UtilityLocalizationData.BaseLocalization.Info info, bool forceUseFallback = false)
    {
        string returnValue = string.Empty;
        if (m_useLocalizedText)
        {
            UtilityLocalizationData.BaseLocalization localizationInfo = m_mainLanguageData.GetLocalization(type, id);
            if (localizationInfo != null)
                returnValue = localizationInfo.GetInfo(info);

            // && binds tighter than ||, so forceUseFallback reads the fallback even when main
            // already found text. A missing fallback entry keeps main's value. Either way this
            // happens only while m_useLocalizedText is on.
            if (string.IsNullOrEmpty(returnValue) && m_useFallBackLanguage || forceUseFallback)
            {
                localizationInfo = m_fallbackLanguageData.GetLocalization(type, id);
                if (localizationInfo != null)
                    returnValue = localizationInfo.GetInfo(info);
            }
        }
        return returnValue;
    }

    public static bool LocalizationExists(int id, UtilityType type)
    {
        // Checks the fallback tables only, so it needs InitLanguages to have run.
        return m_fallbackLanguageData.GetLocalization(type, id) != null;
    }

    public static string GetLocalization(int id, UtilityType type, UtilityLocalizationData.BaseLocalization.Info info)
    {
        if (type != UtilityType.Non)
        {
            if (instance)
                return instance.GetLocalizationInfo(id, type, info);
            // Without an instance, this reads the lazily loaded UtilityData directly, with no
            // fallback language and no toggles.
            return UtilityData.GetLocalization(type, id).GetInfo(info);
        }
        return "LOCTYPE: NON";
    }

    public static int GetLocalizationIDInfo(UtilityType type, string key)
    {
        if (type != UtilityType.Non)
        {
            if (instance)
                return instance.GetLocalizationID(type, key);
            return UtilityData.GetLocalizationID(type, key);
        }
        // Non yields 0, which is a valid-looking ID and not the -1 used as not-found below.
        return default(int);
    }

    public int GetLocalizationID(UtilityType type, string key)
    {
        int returnValue = m_mainLanguageData.GetLocalizationID(type, key);
        // -1 from the main tables is the not-found value that triggers the fallback lookup.
        if (returnValue == -1 && m_useFallBackLanguage)
            returnValue = m_fallbackLanguageData.GetLocalizationID(type, key);

        return returnValue;
    }

    public LanguageSave Save()
    {
        if (m_customizedLanguage)
            return new LanguageSave(currentLanguage);
        // A language that was only auto-detected or defaulted is saved as a parameterless
        // LanguageSave rather than the current language.
        return new LanguageSave();
    }


    private static ConversationsLocalizationData GetConversationSettings(FoMLanguage language)
    {
        return GetConversationSettings(GetConversationLocalization(language));
    }
    private static ConversationsLocalizationData GetConversationSettings(GlobalConversationSettings.ConversationSettings conversationLocalization)
    {
        if (conversationLocalization != null)
            return ParseFiles(conversationLocalization.m_texts);

        return new ConversationsLocalizationData();
    }

    private static ConversationsLocalizationData ParseFiles(List<TextAsset> textFiles)
    {
        ConversationsLocalizationData data = new ConversationsLocalizationData();
        if (textFiles != null)
        {
            for (int i = 0; i < textFiles.Count; i++)
            {
                if (textFiles[i])
                    ParseTextFile(data, textFiles[i]);
            }
        }

        return data;
    }

    private static void ParseTextFile(ConversationsLocalizationData conversationData, TextAsset textAsset)
    {
        if (textAsset)
        {
            char[] charSplit = { '\n' };
            // Split on '\n' only; the Trim below strips a trailing '\r' from CRLF files. Lines
            // that become blank after trimming are then removed.
            string[] textLines = textAsset.text.Split(charSplit, StringSplitOptions.RemoveEmptyEntries);
            List<string> lines = new List<string>();

            int i = 0;
            for (i = 0; i < textLines.Length; i++)
                lines.Add(textLines[i]);

            for (i = 0; i < lines.Count; i++)
            {
                lines[i] = lines[i].Trim();
                if (string.IsNullOrEmpty(lines[i]))
                {
                    lines.RemoveAt(i);
                    i--;
                }
            }

            int id = -1;

            char[] charSplit2 = { ';' };
            for (int indexLine = 0; indexLine < lines.Count; indexLine++)
            {
                string[] lineInformation = lines[indexLine].Split(charSplit2);
                if (indexLine == 0)
                {
                    // The header's second field is the ID for every later line. A non-integer
                    // field makes TryParse set id to 0. A header without ';' leaves id at -1.
                    if (indexLine == 0 && lineInformation.Length > 1 && !int.TryParse(lineInformation[1].Trim(), out id))
                    { }
                }
                else
                {
                    // Each non-header line goes in whole. For example, with header "x;12", the
                    // line "a;b" becomes AddLine(12, ["a","b"]).
                    conversationData.AddLine(id, lineInformation);
                }
            }
        }
    }

    private static UtilityLocalizationData GetUtilityData(FoMLanguage currentLanguage)
    {
        return GetUtilityData(GetUtilityLocalization(currentLanguage));
    }
    private static UtilityLocalizationData GetUtilityData(GlobalConversationSettings.UtilitySettings localizationFiles)
    {
        UtilityLocalizationData returnValue = new UtilityLocalizationData();
        if (localizationFiles != null)
        {
            UtilityType[] types = (UtilityType[])Enum.GetValues(typeof(UtilityType));
            for (int i = 0; i < types.Length; i++)
            {
                if (types[i] != UtilityType.Non)
                {
                    ParsedInfo parseInformation = ParseFile(localizationFiles.GetText(types[i]));
                    // ParseFile leaves both arrays null for null or empty text, so a type with no
                    // file is simply not added.
                    if (parseInformation.m_categories != null && parseInformation.m_mainText != null)
                        returnValue.Add(types[i], parseInformation);
                }
            }
        }
        return returnValue;
    }
    private static ParsedInfo ParseFile(string text)
    {
        ParsedInfo returnValue = new ParsedInfo();
        if (!string.IsNullOrEmpty(text))
        {
            // '\n' and '\r' split separately, so CRLF text yields empty entries, which the filter
            // below removes.
            char[] lineSplit = { '\n', '\r' };

            string[] textLines = text.Split(lineSplit);
            List<string> lines = new List<string>();

            for (int i = 0; i < textLines.Length; i++)
                lines.Add(textLines[i]);

            if (lines.Count > 0)
            {
                // The categories come from the untrimmed first line with one leading '#' stripped.
                // A first line without '#' is used as categories and also stays as a data row.
                string categoryLine = lines[0];
                if (categoryLine.StartsWith("#"))
                    categoryLine = categoryLine.Remove(0, 1);
                returnValue.m_categories = SplitSemiColonLine(categoryLine);
            }

            for (int i = 0; i < lines.Count; i++)
            {
                lines[i] = lines[i].Trim();
                // Every '#' line, including the category header, is removed. m_mainText therefore
                // holds only data rows; for example, "#Name;Desc\r\nA;B" gives [["A","B"]].
                if (string.IsNullOrEmpty(lines[i]) || lines[i].StartsWith("#"))
                {
                    lines.RemoveAt(i);
                    i--;
                }
            }

            returnValue.m_mainText = new string[lines.Count][];
            for (int i = 0; i < lines.Count; i++)
                returnValue.m_mainText[i] = SplitSemiColonLine(lines[i]);
        }

        return returnValue;
    }


    private static string[] SplitSemiColonLine(string line)
    {
        // Empty fields are kept, so "a;;b" gives three entries and columns stay aligned with the
        // categories.
        return line.Split(new char[] { ';' });
    }

    public struct ParsedInfo
    {
        /// <summary>
        /// Both fields stay null when the source text was empty. GetUtilityData uses that to skip
        /// the type.
        /// </summary>
        public string[] m_categories;
        public string[][] m_mainText;
    }


    private Rect debugWindow = new Rect(200, 0f, 200, 400);
    public void OnDebugGUI()
    {
        // GUI.Window returns the possibly dragged rectangle, which is stored so the window keeps
        // its position between frames.
        debugWindow = GUI.Window(262144, debugWindow, OnDebugGUIHandler, "Localization");
    }

    public void OnDebugGUIHandler(int id)
    {
        // Only the top-left 100x20 strip acts as the drag handle.
        GUI.DragWindow(new Rect(0, 0, 100, 20));

        if (GUILayout.Button("X", GUILayout.Width(25)))
            GameManager.DebugManager.ToggleGameMode(DebugManager.GameModes.Localization);

        bool doLocalize = GUILayout.Toggle(m_useLocalizedText, "Localize");
        // Changing either toggle calls UpdateLanguage, so existing localizers re-fetch text under
        // the new rules.
        if (m_useLocalizedText != doLocalize)
        {
            m_useLocalizedText = doLocalize;
            UpdateLanguage();
        }

        bool doFallBack = GUILayout.Toggle(m_useFallBackLanguage, "FallBack");
        if (doFallBack != m_useFallBackLanguage)
        {
            m_useFallBackLanguage = doFallBack;
            UpdateLanguage();
        }

        GUILayout.Space(15);
        GUILayout.Label("Current: " + currentLanguage);
        m_scrollWindow = GUILayout.BeginScrollView(m_scrollWindow);
        for (int i = 0; i < m_languageDetails.Count; i++)
        {
            // The current language is shown as a plain label; every other language is a button
            // that switches to it.
            if (m_languageDetails[i].Language == currentLanguage)
                GUILayout.Label("" + m_languageDetails[i].Language.ToString());
            else if (GUILayout.Button(m_languageDetails[i].ToString()))
                SetLanguage(m_languageDetails[i].Language);
        }
        GUILayout.EndScrollView();
    }

    /// <summary>
    /// Keeps the scroll position between GUI frames.
    /// </summary>
    Vector2 m_scrollWindow;

    /// <summary>
    /// Steps through the sorted detail list with wrap-around. For example, with three languages and
    /// the current one at index 2, up selects index 0. If the current language is not in the list,
    /// nothing changes.
    /// </summary>
    public void CycleLanguage(bool up)
    {
        for (int i = 0; i < m_languageDetails.Count; i++)
        {
            if (m_languageDetails[i].Language == CurrentLanguage)
            {
                if (up)
                {
                    if (i == m_languageDetails.Count - 1)
                        SetLanguage(m_languageDetails[0].Language);
                    else
                        SetLanguage(m_languageDetails[i + 1].Language);
                }
                else
                {
                    if (i == 0)
                        SetLanguage(m_languageDetails[m_languageDetails.Count - 1].Language);
                    else
                        SetLanguage(m_languageDetails[i - 1].Language);
                }
                break;
            }
        }
    }

    public static FoMLanguage ConvertUnityLanguage(SystemLanguage language)
    {
        switch (language)
        {
            case SystemLanguage.Afrikaans: return FoMLanguage.Afrikaans;
            case SystemLanguage.Unknown: return FoMLanguage.Unknown;
            // The default case casts the numeric value directly, so it maps correctly only where
            // FoMLanguage shares SystemLanguage's numbers.
            default: return (FoMLanguage)language;
        }
    }
}
