/*
 * Tracks the battle-time state of each ability by ID and creates an entry the first time an ID is
 * asked about. Hits and inflicted statuses are passed on only to entries that already exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleAbilities
{
    /// <summary>
    /// Filled lazily by GetAbility, so it only holds IDs that have been queried, used or charged.
    /// </summary>
    Dictionary<int, BattleAbility> m_abilities = new Dictionary<int, BattleAbility>();

    public BattleAbilities()
    { 

    }

    /// <summary>
    /// Calling this for an unseen ID creates and stores a new BattleAbility for it.
    /// </summary>
    public bool CanUse(int id)
    {
        return GetAbility(id).CanUse;
    }

    public void Use(int id)
    {
        GetAbility(id).Use();
    }

    public bool Charge(int id)
    {
        return GetAbility(id).Charge();
    }

    /// <summary>
    /// Looks up the ability with TryGetValue and adds a new one on a miss, so each ID maps to one
    /// shared instance for the rest of the battle.
    /// </summary>
    BattleAbility GetAbility(int id)
    {
        if (!m_abilities.TryGetValue(id, out BattleAbility value))
        {
            value = new BattleAbility(id);
            m_abilities.Add(id, value);
        }

        return value;
    }

    /// <summary>
    /// An ability never touched through GetAbility is not in the dictionary and so cannot be
    /// interrupted here.
    /// </summary>
    public void HitByAbility(BaseAbility ability)
    {
        foreach (var keyPair in m_abilities)
        {
            keyPair.Value.HitByAbility(ability);
        }
    }


    public void StatusInflicted(BaseStatus status)
    {
        foreach (var keyPair in m_abilities)
        {
            keyPair.Value.StatusInflicted(status);
        }     
    }
}
