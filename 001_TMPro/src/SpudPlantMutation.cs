/*
 * Serializable mutation settings: an on/off flag, a requirement, a drop list, an effect ID, an
 * event state selector and a MinMaxRange defaulting to 10 to 100. Public fields back read-only
 * properties.
 */
using UnityEngine;

[System.Serializable]
public class SpudPlantMutation
{
    [SerializeField]
    public bool m_doMutation;
    [SerializeField]
    public ActionRequirement m_requirement;
    [SerializeField]
    public DropList m_mutationDrop;
    [SerializeField]
    [DatabaseList("Abilities/Effects/AbilityEffects/")]
    public int m_effectID;
    [SerializeField]
    public EventStateSelector m_eventStateSelector;

    [SerializeField]
    public MinMaxRange m_mutationRange = new MinMaxRange(10.0f, 100.0f);

    public bool DoMutation
    {
        get
        {
            return m_doMutation;
        }
    }

    public ActionRequirement Requirement
    {
        get
        {
            return m_requirement;
        }
    }

    public MinMaxRange MutationRange
    {
        get
        {
            return m_mutationRange;
        }
    }

    public DropList MutationDrop
    {
        get
        {
            return m_mutationDrop;
        }
    }

    public int EffectID
    {
        get
        {
            return m_effectID;
        }
    }

    /// <summary>
    /// Exposes m_eventStateSelector under a different name.
    /// </summary>
    public EventStateSelector EventActivator
    {
        get
        {
            return m_eventStateSelector;
        }
    }
}
