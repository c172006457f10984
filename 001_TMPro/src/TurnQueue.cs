/*
 * Ordered list of (character, time) turn entries. Per-character lists are merged with
 * AddTurnQueue, sorted by time and optionally clamped, and equality compares only the characters
 * at each position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TurnQueue
{
    public struct TurnQueueEntry
    {
        public BattleCharacter m_character;

        public float m_time;
    }

    private List<TurnQueue.TurnQueueEntry> m_queueList;

    public TurnQueue.TurnQueueEntry this[int index]
    {
        get
        {
            return this.m_queueList[index];
        }
    }

    public int Count
    {
        get
        {
            return this.m_queueList.Count;
        }
    }

    public TurnQueue()
    {
        this.m_queueList = new List<TurnQueue.TurnQueueEntry>();
    }

    public void AddEntryToTurnQueue(float time, BattleCharacter character)
    {
        TurnQueue.TurnQueueEntry entry = default(TurnQueue.TurnQueueEntry);
        entry.m_character = character;
        entry.m_time = time;
        this.m_queueList.Add(entry);
    }

    public void AddEntryToTurnQueue(TurnQueue.TurnQueueEntry entry)
    {
        this.m_queueList.Add(entry);
    }

    public void AddTurnQueue(TurnQueue characterQueue)
    {
        for (int i = 0; i < characterQueue.m_queueList.Count; i++)
        {
            this.AddEntryToTurnQueue(characterQueue.m_queueList[i]);
        }
    }

    /// <summary>
    /// Sorts ascending by time, so index 0 is the earliest turn; List.Sort is unstable, so entries
    /// with tied times have no fixed order.
    /// </summary>
    public void SortTurnSequence()
    {
        if (this.m_queueList.Count > 0)
        {
            this.m_queueList.Sort((TurnQueue.TurnQueueEntry x, TurnQueue.TurnQueueEntry y) => x.m_time.CompareTo(y.m_time));
        }
    }

    public void ClampToLength(int length)
    {
        // A length beyond Count removes nothing; with 8 entries and length 5, the last 3 are
        // dropped.
        length = Mathf.Min(length, this.Count);
        this.m_queueList.RemoveRange(length, this.Count - length);
    }

    public static bool operator !=(TurnQueue queue1, TurnQueue queue2)
    {
        return !(queue1 == queue2);
    }

    /// <summary>
    /// Compares characters only over the shorter length and ignores times, so [A, B] equals [A, B,
    /// C].
    /// </summary>
    public static bool operator ==(TurnQueue queue1, TurnQueue queue2)
    {
        int sharedCount = Mathf.Min(queue1.Count, queue2.Count);
        for (int i = 0; i < sharedCount; i++)
        {
            if (queue1[i].m_character != queue2[i].m_character)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Equals and GetHashCode keep reference semantics, unlike ==.
    /// </summary>
    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public void OnDebugGUI()
    {
        for (int i = 0; i < this.m_queueList.Count; i++)
        {
            // Each row shows index, character name and time.
            GUILayout.Label(string.Format("{0}: {1} - {2}", i, this.m_queueList[i].m_character.Name, this.m_queueList[i].m_time), new GUILayoutOption[0]);
        }
    }
}
