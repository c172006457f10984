using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A GUI element that find the inhereting inputs for certain mode and displays their buttons.
/// This used by GUIInputModeList to present all possible buttons and their respective inputs for a particular mode.
/// </summary>
public class GUIInputModeItem : MonoBehaviour
{
    [SerializeField] private RectTransform m_itemsTarget;
    [SerializeField] private TextLocalizer m_localizer;

    /// <summary>
    /// Exposed so this mode's button entries can be placed under it.
    /// </summary>
    public RectTransform ItemsTarget
    {
        get { return m_itemsTarget; }
    }

    public void SetMode(InputManager.Mode mode)
    {
        // The mode's display name comes from its entry in the conversation settings.
        m_localizer.SetLocalization(DatabaseLoader.GlobalConversationSettings.m_inputModesLocalization[mode]);
    }
}
