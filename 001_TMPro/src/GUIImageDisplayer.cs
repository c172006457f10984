using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Image displayer screen element, inherits a GUISimpleDisplayer to display and fade a screen element in time with a sprite.
/// </summary>
public class GUIImageDisplayer : GUISimpleDisplayer
{
    [SerializeField] private Image m_image;
    
    public void Display(float fadeInTime, float showTime, float fadeOutTime, Sprite image, Vector2 anchor, Completed completedHandler)
    {
        m_image.gameObject.SetActive(true);

        m_image.sprite = image;
        // The sprite and its native size are set before the base fade starts, so the first visible
        // frame already shows the right image.
        m_image.SetNativeSize();

        Display(fadeInTime, showTime, fadeOutTime, anchor, completedHandler);
    }
}
