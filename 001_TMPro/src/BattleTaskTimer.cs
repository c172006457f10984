/*
 * Completes once frame time accumulated in UpdateChild reaches the given duration. The count
 * restarts on each execution, and a duration of zero or less completes on the first update.
 */
using UnityEngine;

public class BattleTaskTimer : BaseBattleTask
{
    float m_time;
    float m_timer;

    public BattleTaskTimer(float time)
    {
        m_time = time;
    }

    protected override void ExecuteTask()
    {
        m_timer = 0;
    }

    protected override void UpdateChild()
    {
        m_timer += Time.deltaTime;

        if (m_timer >= m_time)
        {
            TaskComplete();
        }
    }
}
