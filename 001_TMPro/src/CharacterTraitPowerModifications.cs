/*
 * Holds a list of trait power modifiers, with a copy that duplicates each entry. It runs a value
 * through all of them in turn, or gathers those bound to one trait ID.
 */
using System;
using System.Collections.Generic;
using static Stats;

[Serializable]
public class CharacterTraitPowerModifications
{
    /// <summary>
    /// Not serialized, so it starts false on every load.
    /// </summary>
    [NonSerialized]
    public bool m_isExpanded;

    public List<CharacterTraitPowerModification> m_modifications = new List<CharacterTraitPowerModification>();
    public CharacterTraitPowerModifications()
    {

    }

    /// <summary>
    /// A null source leaves the default empty list. Otherwise each entry is copied through its copy
    /// constructor, so the two lists share no modifier objects.
    /// </summary>
    public CharacterTraitPowerModifications(CharacterTraitPowerModifications modifications)
    {
        if (modifications != null)
        {
            m_modifications = new List<CharacterTraitPowerModification>(modifications.m_modifications.Count);
        
            for (int i = 0; i < modifications.m_modifications.Count; i++)
            {
                m_modifications.Add(new CharacterTraitPowerModification(modifications.m_modifications[i]));
            }
        }
    }

    /// <summary>
    /// Chained: each modifier gets the previous one's output, so list order decides the result when
    /// several apply.
    /// </summary>
    public int ModifyByTrait(int traitID, int value, StatModSystem.ModType mod)
    {

        for (int i = 0; i < m_modifications.Count; i++)
        {
            value = m_modifications[i].ModifyByTrait(traitID,value,mod);
        }
        return value;
    }

    /// <summary>
    /// Returns the stored modifiers themselves, not copies, for every entry whose trait ID matches.
    /// </summary>
    public List<IStatContainer> GetStatMods(int traitID)
    {
        List<IStatContainer> statMods = new List<IStatContainer>();

        for (int i = 0; i < m_modifications.Count; i++)
        {
            if (FoMGUID.IsID(m_modifications[i].m_traitID, traitID))
            {
                statMods.Add(m_modifications[i]);
            }
        }

        return statMods;
    }
}
