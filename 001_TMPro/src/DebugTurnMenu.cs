/*
 * Fills the screen less a 50-pixel border, for example 1820 by 980 on a 1920 by 1080 screen, and
 * lays the turn and character debug views side by side.
 */
using UnityEngine;

public class DebugTurnMenu : DebugMenu
{
    public override Rect GetSize()
    {
        return new Rect (50,50,Screen.width - 100,Screen.height - 100);
    }

    public override void OnGUI()
    {
        GUILayout.BeginHorizontal();
        GameManager.BattleManager.turnManager.OnDebugTurnGUI();
        GameManager.BattleManager.characterManager.OnDebugGUI();
        GUILayout.EndHorizontal();
    }
}
