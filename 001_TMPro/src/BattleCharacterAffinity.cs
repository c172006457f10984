/*
 * Keeps an affinity value per battle character for each affinity type and returns 0 for characters
 * with no entry. An entry is created only when a value is first changed. The entries can be
 * exported as a list sorted by one type.
 */
using System.Collections.Generic;

public class BattleCharacterAffinity
{
    /// <summary>
    /// Keyed by character instance. A character only appears here after ModifyAffinity has been
    /// called for it.
    /// </summary>
    Dictionary<BattleCharacter, Stats.CharacterStatSystem.CharacterAffinity> m_affinities;

    const int defaultAffinity = 0;

    public BattleCharacterAffinity()
    {
        m_affinities = new Dictionary<BattleCharacter, Stats.CharacterStatSystem.CharacterAffinity>();
    }

    /// <summary>
    /// Will return 0 if nothing is found
    /// </summary>
    public int GetAffinity(BattleCharacter character, Stats.CharacterAffinity.Types type)
    {
        // The stat is read from the Current range, the same range ModifyAffinity writes to.
        if (m_affinities.TryGetValue(character, out Stats.CharacterStatSystem.CharacterAffinity affinity))
        {
            return affinity.GetStat(Stats.GetStatRef(type), Stats.Range.Current);
        }

        return defaultAffinity;
    }

    /// <summary>
    /// Creates the container on first change, so a change of +5 for a new character ends up counted
    /// against that container's starting value.
    /// </summary>
    public void ModifyAffinity(BattleCharacter character, Stats.CharacterAffinity.Types type, int value)
    {
        if (!m_affinities.TryGetValue(character, out Stats.CharacterStatSystem.CharacterAffinity affinity))
        {
            affinity = new Stats.CharacterStatSystem.CharacterAffinity();
            m_affinities[character] = affinity;
        }

        affinity.ModStat(Stats.GetStatRef(type), value, Stats.Range.Current);
    }

    /// <summary>
    /// Builds a snapshot, and later changes do not update pairs already returned. The sort is
    /// ascending, so the lowest affinity comes first; values 7, -2, 3 come out as -2, 3, 7.
    /// </summary>
    public List<CharacterAffinityPair> CompileAffinityList(Stats.CharacterAffinity.Types type)
    {
        List<CharacterAffinityPair> characters = new List<CharacterAffinityPair>();
        foreach (var keyPair in m_affinities)
        {
            characters.Add(new CharacterAffinityPair(keyPair.Key, keyPair.Value.GetStat(Stats.GetStatRef(type), Stats.Range.Current)));
        }

        characters.Sort((x, y) => x.m_affinity.CompareTo(y.m_affinity));
        return characters;
    }
}

/// <summary>
/// An immutable pairing of a character with the affinity value read when the list was compiled.
/// </summary>
public class CharacterAffinityPair
{
    public CharacterAffinityPair(BattleCharacter character, int affinity)
    {
        m_character = character;
        m_affinity = affinity;
    }


    public BattleCharacter m_character
    {
        get;
        private set;
    }

    public int m_affinity
    {
        get;
        private set;
    }
}
