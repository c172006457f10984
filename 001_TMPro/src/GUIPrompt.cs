using UnityEngine;

/// <summary>
/// Class for handling prompting the player and waiting for the yes/no response.
/// </summary>
public class GUIPrompt : GUIWindow 
{
    [SerializeField]
    private GUITemplate m_template;

    public void SetText(LocalizationInfo bodyText, LocalizationInfo okText, LocalizationInfo cancelText = null, LocalizationInfo noText = null)
    {
        // Labels left null are passed to the view as they are.
        m_template.OnUpdateGUI(FoMViews.ConfirmPromptView(bodyText, okText, cancelText, noText));
    }
}
