/*
 * Stores a localization type and icon flag given at construction and exposes them read-only; the
 * shorter constructors fill in the missing value.
 */
using System;


/// <summary>
/// Marks an asset class with its localization type and whether it has an icon.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class BaseAssetAttribute : System.Attribute
{
    private LocalizationManager.UtilityType m_localizationType;
    private bool m_iconEnabled;

    /// <summary>
    /// Without an icon flag, the icon is off.
    /// </summary>
    public BaseAssetAttribute(LocalizationManager.UtilityType localizationType)
        : this(localizationType, false)
    { 
    }

    /// <summary>
    /// Without a localization type, UtilityType.Non is stored.
    /// </summary>
    public BaseAssetAttribute(bool iconEnabled)
        : this(LocalizationManager.UtilityType.Non, iconEnabled)
    { 
    }

    public BaseAssetAttribute(LocalizationManager.UtilityType localizationType, bool iconEnabled)
    {
        this.m_localizationType = localizationType;
        this.m_iconEnabled = iconEnabled;
    }

    public LocalizationManager.UtilityType LocalizationType
    {
        get
        {
            return m_localizationType;
        }
    }

    public bool IconEnabled
    {
        get
        {
            return m_iconEnabled;
        }
    }
}
