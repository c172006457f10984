using System;
using UnityEngine;

/// <summary>
/// Runs the fades started by CanvasGroupExtensions. It works in Update, so a fade started on an
/// inactive object begins once the object is activated.
/// </summary>
public class CanvasGroupFader : MonoBehaviour
{
    private CanvasGroup m_canvasGroup;
    private float m_targetAlpha;
    private float m_speed;
    private Action m_completeHandler;
    private bool m_fading = false;

    public void Fade(CanvasGroup canvasGroup, float alpha, float time, Action completeHandler)
    {
        m_canvasGroup = canvasGroup;
        m_targetAlpha = alpha;
        // A time of zero or less reaches the target on the next update.
        m_speed = time > 0.0f ? 1.0f / time : float.MaxValue;
        m_completeHandler = completeHandler;
        m_fading = true;
    }

    void Update()
    {
        if (!m_fading)
        {
            return;
        }

        m_canvasGroup.alpha = Mathf.MoveTowards(m_canvasGroup.alpha, m_targetAlpha, m_speed * Time.deltaTime);
        if (m_canvasGroup.alpha == m_targetAlpha)
        {
            m_fading = false;
            // Cleared first, so the handler may start the next fade.
            Action completeHandler = m_completeHandler;
            m_completeHandler = null;
            if (completeHandler != null)
            {
                completeHandler();
            }
        }
    }
}
