/*
 * Shows the screen and window resolutions and a fullscreen toggle, plus a button for each
 * resolution in Screen.resolutions.
 */
using UnityEngine;

public class DebugResolutions : DebugSelectionMenu
{
    Vector2 m_scroll;

    public override void OnGUI()
    {
        GUILayout.Label("Screen Resolution: " + Screen.currentResolution.ToString());

        GUILayout.Label("Current Resolution: " + Screen.width + "   " + Screen.height);

        // The toggle writes Screen.fullScreen back on each GUI pass.
        Screen.fullScreen = GUILayout.Toggle(Screen.fullScreen, "Fullscreen");

        GUILayout.Space(20);

        GUILayout.Label("Set Resolution");

        OnSelectionGUI();
    }

    public override Rect GetSize()
    {
        return new Rect(Screen.width - 700, 0, 300, 600);
    } 

    protected override int GetCount()
    {
        return Screen.resolutions.Length;
    }

    protected override string GetButtonName(int index)
    {
        return Screen.resolutions[index].ToString();
    }

    protected override void ButtonPressed(int index)
    {
        // The chosen width and height are applied with the current fullscreen setting, so changing
        // resolution leaves fullscreen as it is.
        Screen.SetResolution(Screen.resolutions[index].width,Screen.resolutions[index].height,Screen.fullScreen);
    }
}
