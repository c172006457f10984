using UnityEngine;

/// <summary>
/// Pops a GUI element in: Init shrinks it to nothing and, after m_delay, scales it back up to its
/// own scale over m_time.
/// </summary>
public class DelayedScaler : MonoBehaviour
{
    public float m_delay = 0.0f;
    public float m_time = 0.25f;

    private Vector3 m_targetScale;
    private bool m_hasTarget;
    private float m_timer;
    private bool m_scaling;

    public void Init()
    {
        if (!m_hasTarget)
        {
            m_targetScale = transform.localScale;
            m_hasTarget = true;
        }

        transform.localScale = Vector3.zero;
        m_timer = 0.0f;
        m_scaling = true;
    }

    void Update()
    {
        if (!m_scaling)
        {
            return;
        }

        m_timer += Time.deltaTime;

        float t = m_time > 0.0f ? Mathf.Clamp01((m_timer - m_delay) / m_time) : (m_timer >= m_delay ? 1.0f : 0.0f);
        transform.localScale = m_targetScale * t;

        if (t >= 1.0f)
        {
            m_scaling = false;
        }
    }
}
