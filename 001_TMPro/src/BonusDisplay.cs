/*
 * Plain data pairing a display message, its localized form and a display time.
 */
using UnityEngine;

public class BonusDisplay
{
    public string displayMessage = string.Empty;
    public LocalizationInfo m_localizedDisplayMessage;
    public float displayTime;
}
