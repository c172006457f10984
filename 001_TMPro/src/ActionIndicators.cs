/*
 * Serializable group of charging indicators that forwards TurnOn, TurnOff and Activate to every
 * member in list order; an empty list makes each call do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ActionIndicators
{
    public List<BaseCrystalChargingIndicator> m_indicators = new List<BaseCrystalChargingIndicator>();

    public void TurnOn(bool immediate)
    {
        for (int i = 0; i < m_indicators.Count; i++)
        {
            m_indicators[i].TurnOn(immediate);
        }
    }

    public void TurnOff()
    {
        for (int i = 0; i < m_indicators.Count; i++)
        {
            m_indicators[i].TurnOff();
        }
    }

    public void Activate()
    {
        for (int i = 0; i < m_indicators.Count; i++)
        {
            m_indicators[i].Activate();
        }
    }
}
