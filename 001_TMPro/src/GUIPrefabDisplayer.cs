/*
 * Makes a copy of a canvas group prefab inside the target, then runs the inherited anchor,
 * fade-in, hold and fade-out sequence.
 */
using UnityEngine;

public class GUIPrefabDisplayer : GUISimpleDisplayer
{
    public void Display(float fadeInTime, float showTime, float fadeOutTime, CanvasGroup canvasGroupPrefab, Vector2 anchor, Completed completedHandler)
    {
        var newCanvasGroup = Instantiate(canvasGroupPrefab);
        var newRect = newCanvasGroup.GetComponent<RectTransform>();
        newRect.SetParent(m_target);
        // A zero offset places the copy at its anchors inside the target.
        newRect.anchoredPosition = Vector2.zero;

        Display(fadeInTime, showTime, fadeOutTime, anchor, completedHandler);
    }
}
