/*
 * Pulses the canvas group by chaining fade callbacks, in then out, counting each full cycle. The
 * object destroys itself after m_cycles cycles, or in manual-stop mode loops until Stop is called.
 */
using UnityEngine;

public class GUISaveIndicator : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup m_canvas;
    [SerializeField]
    private float m_fadeTime = 0.25f;

    [SerializeField]
    private int m_cycles;
    private int m_currentCycle;
    private bool m_manualStop;
    private bool m_stopped;

    public void Init(bool manualStop = false)
    {
        m_manualStop = manualStop;
        m_currentCycle = 0;
        FadeIn();
    }

    private void FadeIn()
    {
        m_canvas.FadeIn(m_fadeTime, FadeInComplete);
    }

    private void FadeInComplete()
    {
        m_canvas.FadeOut(m_fadeTime, FadeOutComplete);
    }

    private void FadeOutComplete()
    {
        m_currentCycle++;
        // Cycles run before Stop still count: with m_cycles 2 and Stop during cycle five, the
        // object is destroyed when that cycle fades out.
        if (!m_manualStop || m_stopped)
        {
            if (m_currentCycle < m_cycles)
            {
                FadeIn();
            }
            else
            {
                Destroy(gameObject);
            }
        }
        else
        {
            FadeIn();
        }
    }

    public void Stop()
    {
        if (m_manualStop)
        {
            m_stopped = true;
        }
    }
}
