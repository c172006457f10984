/*
 * Property attribute recording a LocalizationManager utility type, exposed read-only through Type.
 */
using System;
using UnityEngine;

public class LocalizationAttribute : PropertyAttribute
{
    LocalizationManager.UtilityType m_type;

    public LocalizationAttribute(LocalizationManager.UtilityType type)
    {
        m_type = type;
    }

    public LocalizationManager.UtilityType Type { get { return m_type; } }
}
