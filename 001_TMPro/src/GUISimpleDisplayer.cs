using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Displays a canvasGroup, then fades it out after a given time
/// </summary>
public class GUISimpleDisplayer : MonoBehaviour
{
    public delegate void Completed();
    private Completed m_onCompletedEvent;
    private float m_fadeOutTime;
    private float m_showTime;

    [SerializeField]
    protected CanvasGroup canvas;
    [SerializeField]
    protected RectTransform m_target;

    /// <summary>
    /// Places the target at the given anchor and fades the canvas in, then out after the show time
    /// </summary>
    protected void Display(float fadeInTime, float showTime, float fadeOutTime, Vector2 anchor, Completed completedHandler)
    {
        m_onCompletedEvent = completedHandler;
        m_fadeOutTime = fadeOutTime;
        m_showTime = showTime;
        // Pivot and both anchors share the value, so the target sits exactly at that normalized
        // point of its parent.
        m_target.pivot = anchor;
        m_target.anchorMin = anchor;
        m_target.anchorMax = anchor;
        m_target.anchoredPosition = Vector2.zero;
        canvas.FadeIn(fadeInTime, CompletedFadeIn);
    }

    private void CompletedFadeIn()
    {
        StartCoroutine(WaitFadeOut(m_showTime));
    }

    private IEnumerator WaitFadeOut(float delay)
    {
        yield return new WaitForSeconds(delay);
        canvas.FadeOut(m_fadeOutTime, CompletedFadeOut);
    }

    private void CompletedFadeOut()
    {
        // The handler runs before the object is destroyed.
        if (m_onCompletedEvent != null)
        {
            m_onCompletedEvent();
        }
        Destroy(gameObject);
    }
}
