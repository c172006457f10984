/*
 * A trait-bound power modifier that scales a value by m_affinity through StatModSystem. It applies
 * only when the mod type matches, and for trait lookups only when the trait ID matches too. As an
 * IStatContainer it can be collected into stat modifier lists.
 */
using System;

[Serializable]
public class CharacterTraitPowerModification : IStatContainer
{
    public int m_traitID;
    public StatModSystem.ModCategory m_category;
    /// <summary>
    /// The amount passed to StatModSystem.GetModifiedStat. How it is read depends on m_modType.
    /// </summary>
    public int m_affinity = 200;

    public StatModSystem.ModType m_modType = StatModSystem.ModType.Change_Percent;

    public CharacterTraitPowerModification()
    {

    }

    /// <summary>
    /// Copies all four serialized fields so the new instance can be edited on its own.
    /// </summary>
    public CharacterTraitPowerModification(CharacterTraitPowerModification modification)
    {
        m_traitID = modification.m_traitID;
        m_affinity = modification.m_affinity;
        m_modType = modification.m_modType;
        m_category = modification.m_category;
    }

    /// <summary>
    /// Returns the value unchanged unless both the mod type and the trait ID (compared through
    /// FoMGUID.IsID) match.
    /// </summary>
    public int ModifyByTrait(int traitID, int value, StatModSystem.ModType modType)
    {
        if (modType == m_modType)
        {
            if (FoMGUID.IsID(m_traitID, traitID))
            {
                value = StatModSystem.GetModifiedStat(value, m_affinity, m_modType);
            }
        }
        
        return value;
    }

    /// <summary>
    /// Types must match. For Change_Percent the category must match too, while other types apply in
    /// any category. The owner argument is not used.
    /// </summary>
    public int GetModifiedStat(int value, StatModSystem.ModType modType, StatModSystem.ModCategory category, GameCharacter owner)
    {
        if (m_modType == modType)
        {
            if (modType != StatModSystem.ModType.Change_Percent || (m_modType == StatModSystem.ModType.Change_Percent && m_category == category))
            {
                value = StatModSystem.GetModifiedStat( value, m_affinity, m_modType);
            }
        }

        return value;
    }
}
