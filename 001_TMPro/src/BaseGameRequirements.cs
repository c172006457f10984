/*
 * Combines a serialized list of requirements into one pass/fail check. God mode passes at once,
 * and an empty list passes too. Otherwise the list is evaluated as Any, where the first active
 * entry wins, or as All, where the first inactive entry fails. Subclasses only fix the requirement
 * type. AddContainer and RemoveContainer edit the list from outside.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public abstract class BaseGameRequirements<T> where T : BaseRequirement
{
    [SerializeField]
    public GameReactorType m_type;
    [SerializeField]
    public List<T> m_containers = new List<T>();

    protected BaseGameRequirements()
    {
    }

    public bool HasRequirements()
    {
        return m_containers.Count > 0;
    }

    public bool IsActive()
    {
        // God mode is checked first, so while it is on no container is evaluated at all.
        return GameManager.StateManager.godMode || GetIsActive();
    }

    private bool GetIsActive()
    {
        if (HasRequirements())
        {
            switch (m_type)
            {
                case GameReactorType.Any:
                    return IsAnyActive();

                case GameReactorType.All:
                // Any m_type value other than Any, including All, falls through to the
                // every-entry-must-pass check.
                default:
                    return IsAllActive();
            }
        }

        return true;
    }

    private bool IsAllActive()
    {
        for (int i = 0; i < m_containers.Count; i++)
        {
            T container = m_containers[i];

            if (!container.IsActive())
            {
                return false;
            }
        }

        return true;
    }

    private bool IsAnyActive()
    {
        for (int i = 0; i < m_containers.Count; i++)
        {
            T container = m_containers[i];

            if (container.IsActive())
            {
                return true;
            }
        }

        return false;
    }

    public void AddContainer()
    {
        m_containers.Add(null);
    }

    public void RemoveContainer(int index)
    {
        m_containers.RemoveAt(index);
    }
}
