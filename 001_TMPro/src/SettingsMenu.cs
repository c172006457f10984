/*
 * Hides the controls, graphics and language panels when the social manager reports that the
 * matching options are unavailable. The language panel is optional, which is why it alone is
 * null-checked.
 */
using UnityEngine;
using Rewired;

public class SettingsMenu : MonoBehaviour 
{
    public RectTransform m_controls;
    public RectTransform m_graphics;
    public RectTransform m_language;

    void Awake()
    {
        if (!GameManager.SocialManager.HasControlsOptions())
        {
              m_controls.gameObject.SetActive(false);
        }
        
        if (!GameManager.SocialManager.HasGraphicsOptions())
        {
            m_graphics.gameObject.SetActive(false);
        }
        
        if (m_language != null && !GameManager.SocialManager.HasLanguageOptions())
        {
            m_language.gameObject.SetActive(false);
        }
    }
}
