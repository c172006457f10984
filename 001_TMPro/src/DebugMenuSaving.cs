/*
 * Runs the save game system through a selection menu with two states. Normal state offers Save,
 * New Save and Load; Load switches to Select state, where Cancel and Load Checkpoint come first
 * and each save file follows, labelled by date and time. GetCount, GetButtonName and ButtonPressed
 * all branch on the same state and row layout, so they must change together.
 */
using UnityEngine;

public class DebugMenuSaving : DebugSelectionMenu
{
    enum State
    {
        Normal,
        Select
    }

    State state;

    // Gui    
    Vector2 m_scroll;

    public override void OnGUI()
    {
        OnSelectionGUI();
    }

    public override Rect GetSize()
    {
        return new Rect(Screen.width - 700, 0, 300, 600);
    }


    protected override int GetCount()
    {
        if (state == State.Normal)
        {
            return 3;
        }
        else
        {
            // Two fixed rows come before the saves; with 4 saves there are 6 rows, and row 3 names
            // and loads save list entry 1.
            return GameManager.SaveGame.GetSaveList().Count + 2; // +2 buttons
        }
    }

    protected override string GetButtonName(int index)
    {
        if (state == State.Normal)
        {
            switch (index)
            {
                case 0: return "Save";

                case 1: return "New Save";

                case 2: return "Load";
            }
        }
        else
        {
            if (index < 2)
            {
                if (index == 0)
                {
                    return "Cancel";
                }
                else if (index == 1)
                {
                    return "Load Checkpoint";
                }
            }
            else
            {
                index = index - 2;
            }

            if (index < GameManager.SaveGame.GetSaveList().Count)
            {
                SaveFileInfo info = GameManager.SaveGame.GetSaveList()[index];
                string name;

                // Each label joins the save's short date and short time with a dash.
                name = info.Time.ToShortDateString() + " - " + info.Time.ToShortTimeString();

                return name;
            }
            else
            {
                index = index - GameManager.SaveGame.GetSaveList().Count;
            }
        }

        return string.Empty;
    }

    protected override void ButtonPressed(int index)
    {        
        if (state == State.Normal)
        {
            switch (index)
            {
                case 0: GameManager.SaveGame.Save(); break;

                case 1: GameManager.SaveGame.NewSave(); break;

                case 2: 
                    {
                        state = State.Select;
                        // The highlight moves to row 0, Cancel, on entering the list.
                        m_currentSelection = 0;
                    }
                break;
            }
        }
        else
        {
            if (index < 2)
            {
                if (index == 0)
                {
                    state = State.Normal;
                    m_currentSelection = 0; // Reset the selection

                    return;
                }
                else if (index == 1)
                {
                    // Load from current save
                    GameManager.SaveGame.LoadGameCheckpoint();
                    return;
                }
            }
            else
            {
                index = index - 2;
            }


            if (index < GameManager.SaveGame.GetSaveList().Count)
            {
                // A save row loads the matching entry through InGameLoadSave, with the list read
                // again at the moment of the press.
                GameManager.SaveGame.InGameLoadSave(GameManager.SaveGame.GetSaveList()[index]);
                return;
            }
            else
            {
                index = index - GameManager.SaveGame.GetSaveList().Count;
            }
        }
    }
}
