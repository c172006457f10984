/*
 * Draws a Source and Timescale header, then the time manager's time stack inside the base class's
 * scroll area, which also handles the scroll inputs.
 */
using UnityEngine;
using System.Collections;

public class DebugMenuTimeManager : DebugScrollMenu
{
    public override Rect GetSize()
    {
        return new Rect(50, 50, 400, 600);
    } 

    public override void OnGUI()
    {
        GUILayout.Label("Time Stack");

        GUILayout.BeginHorizontal();
        GUILayout.Label("Source", GUILayout.Width(300));
        GUILayout.Label("Timescale", GUILayout.Width(100));
        GUILayout.EndHorizontal();

        OnScrollGUI();
    }

    protected override void OnScrollGUIContent()
    {
        GameManager.TimeManager.DebugTimeStack();
    }
}
