/*
 * A serializable triple of utility type, entry ID and info field that points at one utility
 * localization entry. It can be filled from a save record, and it can resolve the entry's key
 * through LocalizationManager.UtilityData. GetInfo wraps the selection in a Utility
 * LocalizationInfo for display.
 */
using System;
using UnityEngine;

[Serializable]
public class LocalizationSelection
{
    public LocalizationManager.UtilityType                m_utilityType;
    public int                                            m_id;
    public UtilityLocalizationData.BaseLocalization.Info  m_info = UtilityLocalizationData.BaseLocalization.Info.Name;
    
    public LocalizationSelection() {}

    public LocalizationSelection(LocalizationSelectionSave save)
    {
        m_utilityType = save.UtilityType;
        m_id          = save.ID;
        // All three fields are copied from the save record; no lookup happens here.
        m_info        = save.Info;
    }

    public LocalizationManager.UtilityType UtilityType
    {
        get
        {
            return m_utilityType;
        }
    }
    
    public int ID
    {
        get
        {
            return m_id;
        }
    }
    
    public UtilityLocalizationData.BaseLocalization.Info Info
    {
        get
        {
            return m_info;
        }
    }

    public string KeyText
    {
        get
        {
            // The result is null when the type has no data object or the ID has no entry.
            // Otherwise it is the entry's Key field, whatever m_info is set to.
            var utilityData = LocalizationManager.UtilityData.GetLocalizationObject(m_utilityType);
            if (utilityData != null)
            {
                var loc = utilityData.GetLocalization(m_id);
                if (loc != null)
                {
                    return loc.GetInfo(UtilityLocalizationData.BaseLocalization.Info.Key);
                }
            }

            return null;
        }
    }

    public LocalizationInfo GetInfo()
    {
        return new LocalizationInfo(this);
    }

    public bool IsUsed()
    {
        // The selection counts as unused if either the type is its default value or the ID is 0.
        // For example, a valid type with ID 0 is reported as unused.
        return m_utilityType != default(LocalizationManager.UtilityType)
               && m_id != 0;
    }
}
