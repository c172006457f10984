/*
 * Wraps one GUI timer handle. Update shows the remaining fraction, so a time of 0.25 displays
 * 0.75.
 */
using UnityEngine;

public class TimerView
{
    private GUITemplate m_timerView;

    public TimerView(Color color, Sprite icon)
    {
        m_timerView = GameManager.GUIManager.ActivateTimer(color, icon);
    }

    public void Update(float time)
    {
        GameManager.GUIManager.UpdateTimer(m_timerView, 1.0f - time);
    }

    public void EndTimer()
    {
        GameManager.GUIManager.EndTimer(m_timerView);
    }
}
