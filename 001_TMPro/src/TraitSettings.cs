/*
 * Holds a list of trait IDs and answers queries by resolving each ID through the trait database at
 * call time. It gathers stat modifiers, checks status immunity and works out the most severe
 * target restriction, skipping IDs with no asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TraitSettings
{
    /// <summary>
    /// Not serialized and hidden in the inspector, so it resets on every load.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public bool m_open;

    public List<int> m_traits = new List<int>();

    /// <summary>
    /// Appends to the caller's list without clearing it, so results from several sources can build
    /// up in one list.
    /// </summary>
    public void GetStatMods(Stats.StatRef stat, List<IStatContainer> statmods)
    {
        for (int i = 0; i < m_traits.Count; i++)
        {
            CharacterTrait trait = DatabaseLoader.CharacterTraits.GetAsset(m_traits[i]);
            if (trait && trait.statModification.DoesModStat(stat))
            {
                statmods.Add(trait.statModification.GetStatMod(stat));
            }
        }
    }

    /// <summary>
    /// Stops at the first trait that grants immunity.
    /// </summary>
    public bool IsImmune(ActiveStatus status)
    {
        for (int i = 0; i < m_traits.Count; i++)
        {
            CharacterTrait trait = DatabaseLoader.CharacterTraits.GetAsset(m_traits[i]);
            if (trait)
            {
                if (trait.IsImmune(status))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Passes the running restriction through every trait. Each one can only raise its severity.
    /// The parameter order is the reverse of TargetRestrictions.GetTargetRestriction.
    /// </summary>
    public TargetRestrictions.TargetRestriction.Restriction GetTargetRestriction(TargetRestrictions.TargetRestriction.Restriction currentRestriction, BaseAbility.AbilityType actionType)
    {
        for (int i = 0; i < m_traits.Count; i++)
        {
            CharacterTrait trait = DatabaseLoader.CharacterTraits.GetAsset(m_traits[i]);
            if (trait)
            {
                currentRestriction = trait.targetResitrictions.GetTargetRestriction(actionType, currentRestriction);
            }
        }

        return currentRestriction;
    }

}
