/*
 * Lists every ActionActivateMultipleActions in the scene as a button in the selection window.
 * Pressing one, by click or by the base menu's Select input, fires that activator through the
 * action manager and then closes the menu and the debug GUI.
 */
using UnityEngine;

public class ActivatorsMenu : DebugSelectionMenu
{
    ActionActivateMultipleActions[] m_activators;

    public override void OnGUI()
    {
        OnSelectionGUI();
    }

    /// <summary>
    /// Runs from the DebugMenu constructor, so the array is a snapshot taken when the menu is
    /// created, and activators added to the scene later do not appear.
    /// </summary>
    protected override void Init()
    {
        // We need all potential activators in the scene
        m_activators = GameObject.FindObjectsOfType<ActionActivateMultipleActions>();

        // Give the base a chance to init
        base.Init();
    }

    public override Rect GetSize()
    {
        return new Rect(Screen.width - 700, 0, 300, 600);
    }

    protected override int GetCount()
    {
        return m_activators.Length;
    }

    protected override void ButtonPressed(int index)
    {
        ActionActivateMultipleActions activator = m_activators[index];
        if (activator != null)
        {
            GameManager.ActionManager.ActivateActivator(activator.ID ,null);

            GameManager.DebugManager.ToggleDebugMenu<ActivatorsMenu>();
            GameManager.DebugManager.SetGUIOff();
        }
    }

    protected override void OnItemGUI(int index)
    {
        ActionActivateMultipleActions activator = m_activators[index];

        GUILayout.BeginHorizontal();

        if (GUILayout.Button(activator.Name))
        {
            ButtonPressed(index);
        }

        GUILayout.EndHorizontal();
    }
}
