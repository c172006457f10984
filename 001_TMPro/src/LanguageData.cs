/*
 * Wraps one language's conversation lines, utility strings and language details in a single
 * object, and passes every text lookup straight to the conversation or utility data it holds. The
 * parameterless constructor builds a disabled placeholder with empty data objects and no details.
 * The three-argument constructor marks the language enabled and stores the given objects as
 * passed.
 */
using UnityEngine;

public class LanguageData
{
    private bool                                         m_enabled;
    private ConversationsLocalizationData m_conversationData;
    private UtilityLocalizationData        m_utilityData;
    private LanguageDetails                                m_details;
    
    public LanguageData()
    {
        // The placeholder still gets real, empty data objects, so GetLine and the utility lookups
        // reach an object instead of null. Details stays null, so HasValidFont and
        // HasValidGlowFont report false.
        m_enabled = false;

        m_conversationData   = new ConversationsLocalizationData();
        m_utilityData        = new UtilityLocalizationData();
        m_details            = null;
    }

    public LanguageData(ConversationsLocalizationData conversationData, 
                        UtilityLocalizationData       utilityData,  
                        LanguageDetails               details)
    { 
        m_enabled = true;
        
        // The arguments are stored by reference as given; nothing here checks them for null.
        m_conversationData  = conversationData;
        m_utilityData       = utilityData;
        m_details           = details;
    }

    public bool Enabled
    {
        get
        {
            return m_enabled;
        }
    }

    public ConversationsLocalizationData ConversationData
    {
        get
        {
            return m_conversationData;
        }
    }
    
    public UtilityLocalizationData UtilityData
    {
        get
        {
            return m_utilityData;
        }
    }
    
    public LanguageDetails Details
    {
        get
        {
            return m_details;
        }
    }

    public bool HasValidFont
    {
        get
        {
            // Both operands go through their types' conversion to bool, so a missing Details
            // short-circuits to false before Font is read.
            return Details && Details.Font;
        }
    }

    public bool HasValidGlowFont
    {
        get
        {
            // Same short-circuit as HasValidFont, but for the glow font.
            return Details && Details.FontGlow;
        }
    }

    public string GetLine(ConversationsLocalizationData.TextID textID, string optionID)
    {
        return m_conversationData.GetLine(textID, optionID);
    }
    
    public UtilityLocalizationData.BaseLocalization GetLocalization(LocalizationManager.UtilityType type, int id)
    {
        return m_utilityData.GetLocalization(type, id);
    }

    public int GetLocalizationID(LocalizationManager.UtilityType type, string key)
    {
        return m_utilityData.GetLocalizationID(type, key);
    }
    
    /// <summary>
    /// When no search type is given, the text is matched against each entry's key.
    /// </summary>
    public int FindLocalization(LocalizationManager.UtilityType type, string text, UtilityLocalizationData.BaseLocalization.Info searchType = UtilityLocalizationData.BaseLocalization.Info.Key)
    {
        return m_utilityData.FindLocalization(type, text, searchType);
    }
}
