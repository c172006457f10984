/*
 * Lists every warp point from DatabaseLoader.Warps, each with a button that unlocks it if it is
 * not yet activated or uses it if it is.
 */
using UnityEngine;

public class DebugMenuWarp : DebugSelectionMenu 
{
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
        return DatabaseLoader.Warps.Count; 
    } 

    /// <summary>
    /// A first press on a locked warp only activates it, and a second press warps there through
    /// UseWarppoint. Keyboard Select reaches this through the base menu's input handling.
    /// </summary>
    protected override void ButtonPressed(int index)
    {
        WarpPoint warp = DatabaseLoader.Warps[index];

        // Can we use this
        bool activated = GameManager.WarpManager.IsActivated(warp);
        if (!activated)
        {
            GameManager.WarpManager.ActivateWarp(warp);
        }
        else
        {
            GameManager.WarpManager.UseWarppoint(warp);
        }
    }

    protected override void OnItemGUI(int index)
    {
        // For each warp point       
        WarpPoint warp = DatabaseLoader.Warps[index];

        GUILayout.BeginHorizontal();        
        GUILayout.Label(warp.Name);

        // Can we use this
        bool activated = GameManager.WarpManager.IsActivated(warp);
        // The button label comes from the same IsActivated check that ButtonPressed uses, so it
        // names the action a press will take.
        if (!activated)
        {
            if (GUILayout.Button("Unlock", GUILayout.Width(70)))
            {
                ButtonPressed(index);
            }
        }
        else
        {
            if (GUILayout.Button("Load", GUILayout.Width(50)))
            {
                ButtonPressed(index);
            }
        }

        GUILayout.EndHorizontal();
    }
}
