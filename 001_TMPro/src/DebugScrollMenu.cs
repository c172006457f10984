using UnityEngine;

/// <summary>
/// A simple menu with a scroll bar
/// </summary>
public abstract class DebugScrollMenu : DebugMenu
{
    Vector2 m_scroll = new Vector2();

    protected DebugScrollMenu() { }

    /// <summary>
    /// Gui call for scroll
    /// </summary>
    protected void OnScrollGUI()
    {
        GUILayout.BeginVertical();

        m_scroll = GUILayout.BeginScrollView(m_scroll);

        OnScrollGUIContent();

        GUILayout.EndScrollView();
        GUILayout.EndVertical();
    }

    /// <summary>
    /// The scroll gui content, called inside OnScrollGUI
    /// </summary>
    protected abstract void OnScrollGUIContent();

    public override void OnInput()
    {
        if (GameManager.DebugManager.GetDebugInput(InputManager.DebugActions.ScrollUp, true))
        {
            // Held scroll input moves 300 pixels per scaled second; at a time scale of 0 it does
            // not move.
            m_scroll.y += Time.deltaTime * 300;
        }

        if (GameManager.DebugManager.GetDebugInput(InputManager.DebugActions.ScrollDown, true))
        {
            m_scroll.y -= Time.deltaTime * 300;
        }
    }   
}
