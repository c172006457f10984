/*
 * Supplies a grow-time factor chosen from requirement-gated settings and recomputes it whenever
 * the action manager reports updated requirements. The first entry in list order whose requirement
 * is met wins; with none met, the factor is 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpudFruitGrowTimeBooster : MonoBehaviour
{
    [System.Serializable]
    public class Settings
    {
        public float m_factor;
        public ActionRequirement m_requirement = new ActionRequirement();
    }

    private bool m_init;
    public List<Settings> m_boostSettings = new List<Settings>();
    private float m_currentBoostValue = 1.0f;

    private void Start()
    {
        GameManager.ActionManager.m_onRequirementsUpdated += Init;
    }

    private void OnDestroy()
    {
        // Unsubscribes only while a GameManager instance exists.
        if (GameManager.Instance)
        {
            GameManager.ActionManager.m_onRequirementsUpdated -= Init;
        }
    }

    /// <summary>
    /// Computes the value on first use if no requirements update has arrived yet.
    /// </summary>
    public float GetBoostValue()
    {
        if (m_init == false)
        {
            Init();
        }

        return m_currentBoostValue;
    }

    private void Init()
    {
        m_init = true;

        for (int i = 0; i < m_boostSettings.Count; i++)
        {
            if (m_boostSettings[i].m_requirement.IsRequirementMet() == true)
            {
                m_currentBoostValue = m_boostSettings[i].m_factor;
                return;
            }
        }

        m_currentBoostValue = 1.0f;
    }
}
