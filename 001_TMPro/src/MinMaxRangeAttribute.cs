/*
 * Attribute holding slider limits and whether the field is int or float, readable by custom
 * drawers through its getters.
 */
using UnityEngine;
 
// Min, Max Slide-Attribute for float or Range.
public class MinMaxRangeAttribute : PropertyAttribute
{
    public enum ValueType
    {
        Int,
        Float
    }
 
    [SerializeField] private ValueType m_valueType;
    [SerializeField] private float m_minLimit;
    [SerializeField] private float m_maxLimit;
 
    public MinMaxRangeAttribute (float minLimit, float maxLimit)
    {
        m_minLimit = minLimit;
        m_maxLimit = maxLimit;
        m_valueType = ValueType.Float;
    }

    /// <summary>
    /// Chosen when both arguments are ints: [MinMaxRange(0, 10)] gives Int and [MinMaxRange(0f,
    /// 10f)] gives Float. The limits are stored as floats either way.
    /// </summary>
    public MinMaxRangeAttribute (int minLimit, int maxLimit)
    {
        m_minLimit = minLimit;
        m_maxLimit = maxLimit;
        m_valueType = ValueType.Int;
    }

    public ValueType Type
    {
        get { return m_valueType; }
    }
    public float MinLimit
    {
        get { return m_minLimit; }
    }
 
    public float MaxLimit
    {
        get { return m_maxLimit; }
    }
}
