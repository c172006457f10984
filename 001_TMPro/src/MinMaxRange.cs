/*
 * Serializable float pair with readers, random picks, an inclusive range test and interpolation.
 * Nothing enforces that min is at most max.
 */
using System;
using UnityEngine;

/// <summary>
/// Serializable range between a minimum and a maximum value.
/// </summary>
[Serializable]
public class MinMaxRange
{
    [SerializeField]
    public float m_minValue;

    [SerializeField]
    public float m_maxValue;

    public MinMaxRange(float minValue, float maxValue)
    {
        m_minValue = minValue;
        m_maxValue = maxValue;
    }

    public MinMaxRange(MinMaxRange range)
    {
        m_minValue  = range.m_minValue;
        m_maxValue = range.m_maxValue;
    }

    public float Min
    {
        get { return m_minValue; }
    }

    public float Max
    {
        get { return m_maxValue; }
    }

    public int MinInt
    {
        // Casts truncate toward zero, so 2.9 gives 2 and -1.5 gives -1.
        get { return (int)m_minValue; }
    }

    public int MaxInt
    {
        get { return (int)m_maxValue; }
    }

    public float RandomValue
    {
        // The float overload can return either end of the range.
        get { return UnityEngine.Random.Range(m_minValue, m_maxValue); }
    }

    public int RandomIntValue
    {
        // The int overload excludes its max, so 1..5 yields 1 through 4.
        get { return UnityEngine.Random.Range((int)m_minValue, (int)m_maxValue); }
    }

    public float Range
    {
        get { return m_maxValue - m_minValue; }
    }

    public int IntRange
    {
        get { return (int)(m_maxValue - m_minValue); }
    }

    public bool InRange(int intValue)
    {
        // Inclusive at both ends.
        return (intValue >= m_minValue && intValue <= m_maxValue);
    }

    public float GetValue(float t)
    {
        // Mathf.Lerp clamps t to 0..1.
        return Mathf.Lerp(m_minValue, m_maxValue, t);
    }
}
