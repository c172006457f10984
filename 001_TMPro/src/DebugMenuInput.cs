/*
 * Draws the input manager's input list, then its input handlers under an InputHandlers heading,
 * through its two debug drawing calls.
 */
using UnityEngine;

public class DebugMenuInput : DebugMenu
{
    public override void OnGUI()
    {        
        GameManager.InputManager.DebugInputList();

        GUILayout.Space(20);

        GUILayout.Label("InputHandlers");

        GameManager.InputManager.DebugHandlers();   
    }

    public override Rect GetSize()
    {
        return new Rect(50, 50, 400, 800);
    } 
}
