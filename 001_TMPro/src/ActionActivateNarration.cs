/*
 * Shows a narration window with the given text, position, width, typing and fade settings. The
 * action either ends at once or, with m_waitForCompletion set, waits until the window reports
 * completion through Completed.
 */
using UnityEngine;

[ActionAttribute("GUI/Narration", ActionAttribute.ActionType.Normal | ActionAttribute.ActionType.Local | ActionAttribute.ActionType.Sequence)]
public class ActionActivateNarration : ActionBase
{
    public bool m_autoType = false;
    public bool m_waitForCompletion = false;
    public float m_autoTypeSpeed = 20;
    public float m_time = 3;
    public float m_textWidth = 650;
    public float m_fadeTime = 1;
    public float m_fadeOutTime = 1;
    public Vector2 m_screenPosition = new Vector2();
    public LocalizationSelection m_textSelection;

    protected override void Activate()
    {
        GameManager.DialogManager.ActivateNarrationWindow(m_screenPosition, m_textWidth, m_textSelection, m_autoType, m_autoTypeSpeed, m_time, m_fadeTime, m_fadeOutTime, Completed);

        if (!m_waitForCompletion)
        {
            EndAction();
        }
    }

    /// <summary>
    /// Checks the flag again so that EndAction is not called a second time when the action already
    /// ended on activation.
    /// </summary>
    private void Completed()
    {
        if (m_waitForCompletion)
        {
            EndAction();
        }
    }

    /// <summary>
    /// Closes the narration through the dialog manager; this override does not call EndAction
    /// itself.
    /// </summary>
    public override void CancelAction()
    {
        GameManager.DialogManager.EndNarration();
    }
}
