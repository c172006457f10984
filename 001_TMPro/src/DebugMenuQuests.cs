/*
 * Hands the whole window body to the quest manager's DebugQuests drawing call.
 */
using UnityEngine;

public class DebugMenuQuests : DebugMenu
{
    public override void OnGUI()
    {
        GameManager.QuestManager.DebugQuests();
    }

    public override Rect GetSize()
    {
        return new Rect(50, 50, 400, 800);
    } 
}
