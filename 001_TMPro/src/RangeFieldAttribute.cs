/*
 * Property attribute storing a range; the int overload converts both bounds to float, so (0, 10)
 * gives Min 0f and Max 10f either way.
 */
using UnityEngine;

public class RangeFieldAttribute : PropertyAttribute
{
    float m_min;
    float m_max;

    public RangeFieldAttribute(int min, int max)
    {
        m_min = min;
        m_max = max;
    }

    public RangeFieldAttribute(float min, float max)
    {
        m_min = min;
        m_max = max;
    }

    public float Min { get { return m_min; } }

    public float Max { get { return m_max; } }
}
