/*
 * Describes one authored rune slot: its grid position, which rune types or specific rune IDs it
 * accepts, its activation cost, and whether it starts activated or creates its attached rune on
 * activation. The type requirements are a bitmask of GameRuneNode.RuneType flags. The mask is
 * reduced to a single main type by priority, and the node counts as broken when none of the known
 * flags is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DatabaseRuneNode
{
    [SerializeField]
    private RuneGridPosition m_position;
    public bool m_mystery;
    public bool m_activated;
    public bool m_createOnActivate;
    public int m_attachedRuneID;
    [NonSerialized]
    public Vector2 m_scroll;
    [SerializeField]
    public GameRuneNode.RuneType m_runeTypeRequirements = GameRuneNode.RuneType.Ability;
    [SerializeField]
    public List<int> m_specificRuneRequirements = new List<int>();
    public int m_activateCost = 1;



    public DatabaseRuneNode(int x, int y)
    {
        m_position = new RuneGridPosition(x, y);
    }

    /// <summary>
    /// Copies every serialized setting onto a new position. The specific-rune list is rebuilt
    /// element by element, so editing the copy's list leaves the source unchanged. The
    /// non-serialized scroll value is not copied.
    /// </summary>
    public DatabaseRuneNode(DatabaseRuneNode copyNode, int x, int y)
    {
        m_runeTypeRequirements = copyNode.m_runeTypeRequirements;
        m_specificRuneRequirements = new List<int>();
        for (int i = 0; i < copyNode.m_specificRuneRequirements.Count; ++i)
        {
            m_specificRuneRequirements.Add(copyNode.m_specificRuneRequirements[i]);
        }
        m_activated = copyNode.m_activated;
        m_mystery = copyNode.m_mystery;
        m_createOnActivate = copyNode.m_createOnActivate;
        m_activateCost = copyNode.m_activateCost;
        m_attachedRuneID = copyNode.m_attachedRuneID;
        m_position = new RuneGridPosition(x, y);
    }

    public RuneGridPosition Position
    {
        get { return m_position; }
    }

    /// <summary>
    /// True only for a node that does not start activated and is flagged to create its rune. A node
    /// that starts activated therefore never creates a rune through activation.
    /// </summary>
    public bool CreateOnActivate
    {
        get { return !m_activated && m_createOnActivate; }
    }

    /// <summary>
    /// A non-empty specific list overrides the type check entirely, so only the listed rune IDs
    /// fit. With an empty list, the rune decides through CanAttachTo.
    /// </summary>
    public bool IsValidRune(RuneItem rune)
    {
        if (m_specificRuneRequirements.Count > 0)
        {
            for (int i = 0; i < m_specificRuneRequirements.Count; ++i)
            {
                if (FoMGUID.IsID(rune.ID, m_specificRuneRequirements[i]))
                {
                    //specific rune can always be placed on specific rune slots
                    return true;
                }
            }
            return false;
        }
        if (rune.CanAttachTo(this))
        {
            return true;
        }
        return false;
    }

    public void MoveTo(RuneGridPosition newPosition)
    {
        m_position = newPosition;
    }

    /// <summary>
    /// Priority is Origin, then Ability, Perk, Stat; for example, a mask of Ability|Perk (3)
    /// reports Ability. A mask with none of these bits yields 0, which IsBroken treats as a broken
    /// node.
    /// </summary>
    public GameRuneNode.RuneType GetMainType()
    {
        if (BitmaskHelper.IsSet(m_runeTypeRequirements, GameRuneNode.RuneType.Origin))
        {
            return GameRuneNode.RuneType.Origin;
        }
        if (BitmaskHelper.IsSet(m_runeTypeRequirements, GameRuneNode.RuneType.Ability))
        {
            return GameRuneNode.RuneType.Ability;
        }
        if (BitmaskHelper.IsSet(m_runeTypeRequirements, GameRuneNode.RuneType.Perk))
        {
            return GameRuneNode.RuneType.Perk;
        }
        if (BitmaskHelper.IsSet(m_runeTypeRequirements, GameRuneNode.RuneType.Stat))
        {
            return GameRuneNode.RuneType.Stat;
        }
        return (GameRuneNode.RuneType)0;
    }

    public bool IsBroken()
    {
        return GetMainType() == (GameRuneNode.RuneType)0;
    }

    /// <summary>
    /// Joins the name of each flag that BitmaskHelper reports as set, separated by ", ". Returns
    /// "Broken" when no flag is reported.
    /// </summary>
    public string GetName()
    {
        string text = string.Empty;
        GameRuneNode.RuneType[] allSet = BitmaskHelper.GetAllSet<GameRuneNode.RuneType>(m_runeTypeRequirements);
        if (allSet.Length > 0)
        {
            for (int i = 0; i < allSet.Length; i++)
            {
                text += allSet[i].ToString();
                if (i < allSet.Length - 1)
                {
                    text += ", ";
                }
            }
        }
        else
        {
            text = "Broken";
        }
        return text;
    }
}
