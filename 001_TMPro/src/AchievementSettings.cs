using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AchievementSettings : BaseAsset {
    /// <summary>
    /// Normal bestiary entries.
    /// </summary>
    [Serializable]
    public class BestiaryList
    {
        public List<BestiaryEntry> m_entries = new List<BestiaryEntry>();

        public int Count { get { return m_entries.Count; } }

        public BestiaryEntry this[int index] { get { return m_entries[index]; } }

        public BestiaryEntry GetEntry(int index)
        {
            return m_entries[index];
        }

        public BestiaryEntry GetEntryWithID(int id)
        {
            for (int i = 0; i < m_entries.Count; ++i)
            {
                if (m_entries[i].Contains(id))
                {
                    return m_entries[i];
                }
            }

            return null;
        }

        public bool Contains(int character)
        {
            for (int i = 0; i < m_entries.Count; ++i)
            {
                if (m_entries[i].Contains(character))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each entry counts at most once, even if several listed characters match it. Returns
        /// 0..1; with no entries it divides by zero and gives NaN.
        /// </summary>
        public float GetCompletionPercentage(List<int> characters)
        {
            List<BestiaryEntry> copy = new List<BestiaryEntry>(m_entries.Count);
            for (int i = 0; i < m_entries.Count; ++i)
            {
                copy.Add(m_entries[i]);
            }

            int filled = 0;
            for (int i = 0; i < characters.Count; ++i)
            {
                for (int x = 0; x < copy.Count; ++x)
                {
                    if (copy[x].Contains(characters[i]))
                    {
                        ++filled;
                        copy.RemoveAt(x);
                        break;
                    }
                }
            }

            return (filled / (float) m_entries.Count);
        }
    }

    /// <summary>
    /// Bestiary entry.
    /// </summary>
    [Serializable]
    public class BestiaryEntry
    {
        public List<int> m_characters = new List<int>();

        public int GetMainID()
        {
            if (m_characters.Count > 0)
            {
                return m_characters[0];
            }
            // -1 means the entry has no characters.
            return -1;
        }

        public bool Contains(int character)
        {
            return m_characters.Contains(character);
        }

        public int this[int index] {get {return m_characters[index];} }

        public int Count { get{ return m_characters.Count; } }
    }

    /// <summary>
    /// Bosses that need to be defeated.
    /// </summary>
    public List<int> m_bosses = new List<int>();

    /// <summary>
    /// Enemies to encounter to be added to the bestiary.
    /// </summary>
    public BestiaryList m_enemies = new BestiaryList();

    /// <summary>
    /// Plants that need cultivating.
    /// </summary>
    public List<int> m_plants = new List<int>();

    /// <summary>
    /// Critter plants that need cultivating.
    /// </summary>
    public List<int> m_critterPlants = new List<int>();

    /// <summary>
    /// Perks that need crafting.
    /// </summary>
    public List<int> m_craftablePerks = new List<int>();

    /// <summary>
    /// Characters that need to be unlocked as party members.
    /// </summary>
    public List<int> m_partyCharacters = new List<int>();

    /// <summary>
    /// Friendships that need filling to 100%.
    /// </summary>
    public List<int> m_friendships = new List<int>();

    /// <summary>
    /// Treasure maps to find.
    /// </summary>
    public List<int> m_treasureMaps = new List<int>();

    /// <summary>
    /// Weapons to create.
    /// </summary>
    public List<int> m_craftWeapons = new List<int>();
}
