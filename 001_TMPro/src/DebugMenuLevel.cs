/*
 * Shows the loaded level and arena names, and offers every level in DatabaseLoader.Levels as a
 * selection button that triggers a load.
 */
using UnityEngine;

public class DebugMenuLevel : DebugSelectionMenu
{
    Vector2 m_scroll;

    public override void OnGUI()
    {
        // GetCurrentLevel and GetArena are tested as Unity objects, so a missing or destroyed one
        // shows the No Level or No Arena label.
        if (GameManager.LevelManager.GetCurrentLevel())
        {
            GUILayout.Label("Current Level: " + GameManager.LevelManager.GetCurrentLevel().name);
        }
        else
        {
            GUILayout.Label("Current Level: No Level Loaded");
        }

        if (GameManager.LevelManager.GetArena())
        {
            GUILayout.Label("Current Arena: " + GameManager.LevelManager.GetArena().name);
        }
        else
        {
            GUILayout.Label("Current Arena: No Arena Loaded");
        }

        GUILayout.Space(20);

        GUILayout.Label("Load Level");

        OnSelectionGUI();
    }

    public override Rect GetSize()
    {
        return new Rect(Screen.width - 700, 0, 300, 600);
    }

    protected override int GetCount()
    {
        return DatabaseLoader.Levels.Count;
    }

    protected override string GetButtonName(int index)
    {
        return DatabaseLoader.Levels[index].Name;
    }

    protected override void ButtonPressed(int index)
    {      
        // Levels not flagged IsInBuild are ignored; for the others, the ID is wrapped in a
        // LevelConnection and passed to TriggerLevel.
        if(DatabaseLoader.Levels[index].IsInBuild)
        {
            LevelConnection connection = new LevelConnection(DatabaseLoader.Levels[index].ID);
            GameManager.Instance.TriggerLevel(connection, null);
        }
    }
}
