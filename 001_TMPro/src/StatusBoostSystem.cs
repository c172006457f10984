/*
 * Looks up flat power boosts a status gives to abilities or to other statuses, kept in separate
 * attack and defense lists. Each public getter picks the list for the requested Type and passes it
 * to GetBoost. GetBoost checks the target relationship against the list's restriction, then
 * returns the boost of the first entry with a matching ID whose chance roll succeeds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StatusBoostSystem
{
    public enum Type
    {
        Attack,
        Defense,
    }

    public PowerBoostList m_abilityAttackBoosts = new PowerBoostList();
    public PowerBoostList m_abilityDefenseBoosts = new PowerBoostList();

    public PowerBoostList m_statusAttackBoosts = new PowerBoostList();
    public PowerBoostList m_statusDefenseBoosts = new PowerBoostList();

    public int GetAbilityPowerBoost(int abilityID, GameCharacter.CharacterType targetRelationship, Type type)
    {
        PowerBoostList list = GetAbilityList(type);
        return GetBoost(abilityID, targetRelationship, list);
    }
    /// <summary>
    /// Any Type value other than Attack or Defense falls back to the attack list.
    /// </summary>
    private PowerBoostList GetAbilityList(Type type)
    {
        switch (type)
        {
            case Type.Attack:
                return m_abilityAttackBoosts;
            case Type.Defense:
                return m_abilityDefenseBoosts;
            default:
                return m_abilityAttackBoosts;
        }
    }

    public int GetStatusPowerBoost(int statusID, GameCharacter.CharacterType targetRelationship, Type type)
    {
        PowerBoostList list = GetStatusList(type);
        return GetBoost(statusID, targetRelationship, list);
    }
    private PowerBoostList GetStatusList(Type type)
    {
        switch (type)
        {
            case Type.Attack:
                return m_statusAttackBoosts;
            case Type.Defense:
                return m_statusDefenseBoosts;
            default:
                return m_statusAttackBoosts;
        }
    }

    /// <summary>
    /// If the restriction rejects the relationship, this returns 0 without rolling. A failed roll
    /// moves on to later entries with the same ID. Example: entries with chances 50 then 100 give
    /// the first boost on about half the calls and the second boost otherwise.
    /// </summary>
    private int GetBoost(int elementID, GameCharacter.CharacterType targetRelationship, PowerBoostList list)
    {
        if (targetRelationship.IsAnySet(list.m_relationshipRestriction))
        {
            for (int i = 0; i < list.m_boosts.Count; i++)
            {
                if (FoMGUID.IsID(list.m_boosts[i].elementID, elementID) && list.m_boosts[i].ShouldBoost())
                {
                    return list.m_boosts[i].boost;
                }
            }
        }
        return 0;
    }
}

[Serializable]
public class PowerBoostList
{
    /// <summary>
    /// Defaults to every bit set.
    /// </summary>
    public GameCharacter.CharacterType m_relationshipRestriction = (GameCharacter.CharacterType)(~0);
    public List<PowerBoost> m_boosts = new List<PowerBoost>();
}

[Serializable]
public class PowerBoost
{
    public int elementID;
    public int boost;
    public int m_chance = 100;

    /// <summary>
    /// Rolls again on each call; Range(0, 100) gives 0 to 99, so an m_chance of 100 always boosts.
    /// </summary>
    public bool ShouldBoost()
    {
        return UnityEngine.Random.Range(0, 100) <= m_chance;
    }
}
