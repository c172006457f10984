using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A simple debugger with list of selections and buttons to press
/// </summary>
public abstract class DebugSelectionMenu : DebugMenu
{
    /// <summary>
    /// When sub menus are present, their lists are drawn instead of this menu's own items.
    /// </summary>
    List<DebugSelectionMenu> m_subMenus = new List<DebugSelectionMenu>();

    // Gui
    Vector2 m_scroll = new Vector2();
    protected int m_currentSelection;

    protected DebugSelectionMenu() { }

    /// <summary>
    /// The sub gui, called from OnGUI
    /// </summary>
    public void OnSelectionGUI()
    {
        GUILayout.BeginVertical();

        if (m_subMenus.Count > 0)
        {
            for (int i = 0; i < m_subMenus.Count; i++)
            {
                m_subMenus[i].OnSelectionGUI();
            }
        }
        else
        {
            m_scroll = GUILayout.BeginScrollView(m_scroll);

            for (int i = 0; i < GetCount(); i++)
            {
                // The highlighted row is the keyboard or pad selection, not the mouse; each row
                // restores GUI.color after drawing.
                ActiveOn(m_currentSelection == i);

                OnItemGUI(i);

                ActiveOff(m_currentSelection == i);
            }

            GUILayout.EndScrollView();
        }
        GUILayout.EndVertical();
    }

    /// <summary>
    /// Handles input for this menu
    /// </summary>
    public override void OnInput()
    {
        if (GameManager.DebugManager.GetDebugInput(InputManager.DebugActions.Down))
        {
            m_currentSelection++;
            // Selection wraps in both directions; with a count of zero, Down leaves it at 0 and Up
            // sets it to -1.
            if (m_currentSelection >= GetCount())
            {
                m_currentSelection = 0;
            }
        }
        else if (GameManager.DebugManager.GetDebugInput(InputManager.DebugActions.Up))
        {
            m_currentSelection--;
            if (m_currentSelection < 0)
            {
                m_currentSelection = GetCount() - 1;
            }
        }

        // Select
        if (GameManager.DebugManager.GetDebugInput(InputManager.DebugActions.Select))
        {
            // Select runs even when the list is empty, so ButtonPressed can receive an index
            // outside the list.
            ButtonPressed(m_currentSelection);
        }

        // Scroll
        m_scroll.y += FoMInput.GetAxis(InputManager.AxisType.Right_Vertical) * Time.deltaTime * 400;
        m_scroll.x += FoMInput.GetAxis(InputManager.AxisType.Right_Horizontal) * Time.deltaTime * 400;
    }

    /// <summary>
    /// The number of buttons
    /// </summary>
    protected abstract int GetCount();

    /// <summary>
    /// Get the buttong name
    /// </summary>
    protected virtual string GetButtonName(int index)
    {
        return "Button " + index;
    }

    /// <summary>
    /// Called when the button is pressed
    /// </summary>
    protected abstract void ButtonPressed(int index);

    /// <summary>
    /// GUI for the item
    /// </summary>
    protected virtual void OnItemGUI(int index)
    {
        if (GUILayout.Button(GetButtonName(index)))
        {
            ButtonPressed(index);
        }
    } 
}
