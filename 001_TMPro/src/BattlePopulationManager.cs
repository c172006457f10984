/*
 * Assigns each battle character one of eight formation slots and returns the placed characters in
 * display order. Populate clears every slot, then places large characters using one preference
 * order and small characters using another. Each character takes the first slot that IsOccupied
 * reports free across the whole input list. A character still unplaced when all eight slots are
 * taken keeps slot Non and is left out of the result. Both Sort overloads copy into a new list and
 * order it by each slot's index in m_sorting.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gets the battle positions that each character fit's in.
/// </summary>
public class BattlePopulationManager
{
    /// <summary>
    /// Display order used by CompareTo: a character's sort key is its slot's index here, from 0 for
    /// Front_Far_Left up to 7 for Back_Far_Right.
    /// </summary>
    static SlotManager.Slots[] m_sorting = new SlotManager.Slots[]
    {
            SlotManager.Slots.Front_Far_Left,
            SlotManager.Slots.Front_Left,
            SlotManager.Slots.Front_Right,
            SlotManager.Slots.Front_Far_Right,
        
            SlotManager.Slots.Back_Far_Left,
            SlotManager.Slots.Back_Left,
            SlotManager.Slots.Back_Right,
            SlotManager.Slots.Back_Far_Right,
    };

    /// <summary>
    /// Large characters try back-row slots first; this covers the same eight slots as m_populating,
    /// so large and small characters share one pool.
    /// </summary>
    static SlotManager.Slots[] m_largePopulating = new SlotManager.Slots[]
    {
            SlotManager.Slots.Back_Right,
            SlotManager.Slots.Back_Far_Left,
            SlotManager.Slots.Back_Left,
            SlotManager.Slots.Back_Far_Right,
            SlotManager.Slots.Front_Far_Right,
            SlotManager.Slots.Front_Right,
            SlotManager.Slots.Front_Left,
            SlotManager.Slots.Front_Far_Left,
    };

    /// <summary>
    /// Small characters try the inner front slots first, then the outer front slots, then the back
    /// row in the same pattern.
    /// </summary>
    static SlotManager.Slots[] m_populating = new SlotManager.Slots[]
    {
            SlotManager.Slots.Front_Left,
            SlotManager.Slots.Front_Right,
            SlotManager.Slots.Front_Far_Left,
            SlotManager.Slots.Front_Far_Right,

            SlotManager.Slots.Back_Left,
            SlotManager.Slots.Back_Right,
            SlotManager.Slots.Back_Far_Left,
            SlotManager.Slots.Back_Far_Right,
    };

    public BattlePopulationManager()
    {

    }

    public static List<GameCharacter> Populate(List<GameCharacter> characters)
    {
        List<GameCharacter> large = new List<GameCharacter>();
        List<GameCharacter> small = new List<GameCharacter>();
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].character.IsLarge)
            {
                large.Add(characters[i]);
            }
            else
            {
                small.Add(characters[i]);
            }

            // Every slot is cleared before any placement because IsOccupied scans the full input
            // list, so a slot left over from before would otherwise count as taken.
            characters[i].slot = SlotManager.Slots.Non;
        }

        List<GameCharacter> populatingInSlot = new List<GameCharacter>();
        for (int i = 0; i < large.Count; i++)
        {
            for (int j = 0; j < m_largePopulating.Length; j++)
            {
                if (!IsOccupied(m_largePopulating[j], characters))
                {
                    large[i].slot = m_largePopulating[j];
                    populatingInSlot.Add(large[i]);
                    break;
                }
            }
        }

        // Runs only after every large character has a slot. Example: one large and three small
        // characters get Back_Right, then Front_Left, Front_Right and Front_Far_Left.
        for (int i = 0; i < small.Count; i++)
        {
            for (int j = 0; j < m_populating.Length; j++)
            {
                if (!IsOccupied(m_populating[j], characters))
                {
                    small[i].slot = m_populating[j];
                    populatingInSlot.Add(small[i]);
                    break;
                }
            }
        }

        // Continuing the example, the list comes back as Front_Far_Left, Front_Left, Front_Right,
        // Back_Right.
        populatingInSlot = Sort(populatingInSlot);
        return populatingInSlot;
    }

    static bool IsOccupied(SlotManager.Slots slot, List<GameCharacter> characters)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].slot == slot)
            {
                return true;
            }
        }

        return false;
    }

    public static List<GameCharacter> Sort(List<GameCharacter> characters)
    {
        List<GameCharacter> sorted = new List<GameCharacter>();

        for (int i = 0; i < characters.Count; i++)
        {
            sorted.Add(characters[i]);
        }

        sorted.Sort(CompareTo);
        return sorted;
    }

    public static List<BattleCharacter> Sort(List<BattleCharacter> characters)
    {
        List<BattleCharacter> sorted = new List<BattleCharacter>();

        for (int i = 0; i < characters.Count; i++)
        {
            sorted.Add(characters[i]);
        }

        sorted.Sort((BattleCharacter x, BattleCharacter y) => { return CompareTo(x.gameCharacter, y.gameCharacter); });
        return sorted;
    }

    static int CompareTo(GameCharacter character1, GameCharacter character2)
    {
        // A slot not found in m_sorting, such as Non, keeps index -1 and sorts ahead of every
        // placed slot; equal indexes compare as 0, and List.Sort keeps no fixed order between
        // them.
        int index1 = -1;
        int index2 = -1;

        for (int i = 0; i < m_sorting.Length; i++)
        {
            if (m_sorting[i] == character1.slot)
            {
                index1 = i;
                break;
            }
        }

        for (int i = 0; i < m_sorting.Length; i++)
        {
            if (m_sorting[i] == character2.slot)
            {
                index2 = i;
                break;
            }
        }

        return index1.CompareTo(index2);
    }
}
