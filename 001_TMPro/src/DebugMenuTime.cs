/*
 * Controls Time.timeScale between 0 and 2 with a slider, a Reset button and debug inputs, in a
 * 60-pixel strip across the bottom of the screen.
 */
using UnityEngine;

public class DebugMenuTime : DebugMenu
{
    public override void OnInput()
    {
        // Time scale
        if (GameManager.DebugManager.GetDebugInput(InputManager.DebugActions.Down, true))
        {
            // Unscaled delta time keeps the held input working at a time scale of 0; holding for
            // one second changes the scale by 1.
            Time.timeScale = Mathf.Clamp(Time.timeScale - Time.unscaledDeltaTime, 0.0f, 2.0f);
        }
        else if (GameManager.DebugManager.GetDebugInput(InputManager.DebugActions.Up, true))
        {
            Time.timeScale = Mathf.Clamp(Time.timeScale + Time.unscaledDeltaTime, 0.0f, 2.0f);
        }

        if (GameManager.DebugManager.GetDebugInput(InputManager.DebugActions.Select, true))
        {
            Time.timeScale = 1;
        }
    }

    public override void OnGUI()
    {
        GUILayout.BeginHorizontal();

        Time.timeScale = GUILayout.HorizontalSlider(Time.timeScale, 0, 2);

        if (GUILayout.Button("Reset", GUILayout.Width (100)))
        {
            Time.timeScale = 1;
        }

        GUILayout.EndHorizontal();
    }

    public override Rect GetSize()
    {
        return new Rect(0, Screen.height - 60, Screen.width, 60);
    }
}
