using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// What a scene with the demo panel of 002_part would hold: one GameObject with
// ME04_SampleSceneGUI, its effect fields set to blank effect prefabs named after the tooltips of
// their buttons. Clicks go through the panel's own OnGUI.
public static class PanelScene
{
    public const int Effects = 40;

    public static ME04_SampleSceneGUI Build(ICollection<int> unset)
    {
        var panel = new GameObject("ME04_SampleSceneGUI").AddComponent<ME04_SampleSceneGUI>();
        for (int n = 1; n <= Effects; n++)
        {
            if (unset.Contains(n)) continue;
            // The panel names each effect only in its button's tooltip: hover over the button to read it.
            EngineLoop.Mouse(ButtonCentre(n), false);
            panel.OnGUI();
            typeof(ME04_SampleSceneGUI).GetField("effect" + n.ToString("00")).SetValue(panel, EngineLoop.NewAsset(GUI.tooltip));
        }
        return panel;
    }

    // The grid of ME04_SampleSceneGUI: 7 columns of 20x20 buttons on a 30-pixel pitch from (10, 40).
    // A number outside 1..40 falls beside the grid.
    public static Vector2 ButtonCentre(int n)
    {
        int index = n - 1;
        return new Vector2(20 + 30 * (index % 7), 50 + 30 * (index / 7));
    }

    // Clicks button n and runs the panel's OnGUI; returns what it spawned.
    public static List<GameObject> Click(ME04_SampleSceneGUI panel, int n)
    {
        var before = new HashSet<GameObject>(Object.FindObjectsOfType<GameObject>());
        EngineLoop.Mouse(ButtonCentre(n), true);
        panel.OnGUI();
        return Object.FindObjectsOfType<GameObject>().Where(go => !before.Contains(go)).ToList();
    }
}
