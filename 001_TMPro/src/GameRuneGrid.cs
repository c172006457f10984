/*
 * Runtime rune grid for one character. Each cell inside the RuneManager bounds is paired with a
 * GameRuneNode built from the character's authored DatabaseRuneGrid, and cells without authored
 * settings become broken nodes. A rune can sit in a node before that node is activated. The
 * character hears of a rune through RuneAdded only while its node is activated: either the rune
 * enters an active node, or a node already holding it gets activated. RuneRemoved mirrors this on
 * removal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameRuneGrid
{
    private enum RunePlacementError
    {
        Non,
        NonActivatedNeighbour,
        CantAfford,
        IsBroken,
        NonStackable
    }

    private GameCharacter m_character;
    private DatabaseRuneGrid m_gridInfo;
    private List<GameRuneNode> m_gameNodes = new List<GameRuneNode>();

    /// <summary>
    /// When m_useRuneGrid is off the node list stays empty, so GetNode always returns null and
    /// position queries report broken or not activated.
    /// </summary>
    public GameRuneGrid(GameCharacter gameCharacter)
    {
        m_character = gameCharacter;
        m_gridInfo = m_character.character.m_runeGrid;
        if (m_character.character.m_useRuneGrid)
        {
            InitDefaultNodes();
            InitDefaultRunes();
        }
    }

    public GameRuneGrid(GameCharacter gameCharacter, RuneGridSave runeGridSave)
    {
        m_character = gameCharacter;
        m_gridInfo = m_character.character.m_runeGrid;
        if (m_character.character.m_useRuneGrid)
        {
            InitDefaultNodes();
            // Each saved node is activated before its rune is inserted, so InsertRune sees an
            // active node and reports the rune to the character. Swapping the two calls would
            // leave saved active runes without their effect.
            for (int i = 0; i < runeGridSave.Nodes.Length; ++i)
            {
                RuneGridPosition position = new RuneGridPosition(runeGridSave.Nodes[i].PositionX, runeGridSave.Nodes[i].PositionY);
                GameRuneNode node = GetNode(position);
                if (runeGridSave.Nodes[i].Activated) node.Activate();
                InsertRune(position, runeGridSave.Nodes[i].RuneID);
            }
        }
    }

    public GameCharacter Character
    {
        get { return m_character; }
    }

    public DatabaseRuneGrid DatabaseGrid
    {
        get
        {
            return m_gridInfo;
        }
    }

    public List<GameRuneNode> Nodes
    {
        get
        {
            return m_gameNodes;
        }
    }

    /// <summary>
    /// Creates one node for every cell in the half-open range from m_gridPositionMin to
    /// m_gridPositionMax, with x as the outer loop. GetNode therefore finds a node for every valid
    /// position.
    /// </summary>
    private void InitDefaultNodes()
    {
        for (int x = RuneManager.m_gridPositionMin.X; x < RuneManager.m_gridPositionMax.X; ++x)
        {
            for (int y = RuneManager.m_gridPositionMin.Y; y < RuneManager.m_gridPositionMax.Y; ++y)
            {
                RuneGridPosition position = new RuneGridPosition(x, y);
                DatabaseRuneNode settings = m_gridInfo.GetNode(position);
                m_gameNodes.Add(new GameRuneNode(settings, position));
            }
        }
    }

    private void InitDefaultRunes()
    {
        for (int x = RuneManager.m_gridPositionMin.X; x < RuneManager.m_gridPositionMax.X; ++x)
        {
            for (int y = RuneManager.m_gridPositionMin.Y; y < RuneManager.m_gridPositionMax.Y; ++y)
            {
                RuneGridPosition position = new RuneGridPosition(x, y);
                GameRuneNode node = GetNode(position);
                // Create-on-activate runes are skipped here and added later by ActivateNode. Every
                // other non-broken node gets its authored rune now, which reaches the character
                // only if the node already starts activated.
                if (!node.IsBroken && !node.Settings.CreateOnActivate)
                {
                    ActivateRune(node.Position, node.Settings.m_attachedRuneID);
                }
            }
        }
    }

    public void ActivateRune(RuneGridPosition position, int runeID)
    {
        RuneItem rune = DatabaseItems.GetItem<RuneItem>(runeID);
        if (rune)
        {
            ActivateRune(position, rune);
        }
    }

    public void ActivateRune(RuneGridPosition position, RuneItem item)
    {
        GameRuneNode node = GetNode(position);
        ActivateRune(node, item);
    }

    /// <summary>
    /// Replaces any rune already in the node without reporting its removal to the character.
    /// </summary>
    private void ActivateRune(GameRuneNode node, RuneItem item)
    {
        if (node != null)
        {
            node.InsertRune(item);
            if (node.Activated)
            {
                m_character.RuneAdded(item, node.Settings);
            }
        }
    }

    private void InsertRune(RuneGridPosition position, int runeID)
    {
        GameRuneNode node = GetNode(position);
        InsertRune(node, runeID);
    }

    private void InsertRune(GameRuneNode node, int runeID)
    {
        if (node != null)
        {
            RuneItem rune = DatabaseItems.GetItem<RuneItem>(runeID);
            if (rune)
            {
                node.InsertRune(rune);
                if (node.Activated)
                {
                    m_character.RuneAdded(rune, node.Settings);
                }
            }
        }
    }

    /// <summary>
    /// Hands back the rune that was attached, or null. The character only loses the rune's effect
    /// if the node was activated, matching when RuneAdded was sent.
    /// </summary>
    public RuneItem RemoveRune(RuneGridPosition position)
    {
        GameRuneNode node = GetNode(position);
        RuneItem itemUnrooted = node.RemoveRune();
        if (itemUnrooted && node.Activated)
        {
            m_character.RuneRemoved(itemUnrooted, node.Settings);
        }
        return itemUnrooted;
    }

    public bool IsOrigin(RuneGridPosition position)
    {
        GameRuneNode node = GetNode(position);
        if (node != null && !node.IsBroken && node.Settings.GetMainType() == GameRuneNode.RuneType.Origin)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Broken is checked first, which also guarantees an authored node exists before CanAfford
    /// reads its cost. A node can be activated only when it is not yet active, shares an edge with
    /// an active node, and its cost is affordable.
    /// </summary>
    public bool CanActivate(RuneGridPosition position)
    {
        if (IsBroken(position))
        {
            return false;
        }
        if (IsActivated(position))
        {
            return false;
        }
        if (!IsNextToActivatedNode(position))
        {
            return false;
        }
        if (!CanAfford(position))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Unlike CanActivate, this ignores adjacency and cost and instead requires a rune already
    /// attached.
    /// </summary>
    public bool CanActivateExistingTile(RuneGridPosition position)
    {
        if (IsBroken(position))
        {
            return false;
        }
        if (IsActivated(position))
        {
            return false;
        }
        if (!IsRuneAttached(position))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Neither checks CanActivate nor spends points. A create-on-activate node receives its
    /// authored rune after activation, so InsertRune reports it. Otherwise, a rune already in the
    /// node is reported now.
    /// </summary>
    public void ActivateNode(RuneGridPosition position)
    {
        GameRuneNode node = GetNode(position);
        if (node != null)
        {
            node.Activate();
            if (node.Settings.CreateOnActivate)
            {
                InsertRune(node, node.Settings.m_attachedRuneID);
            }
            else if (node.AttachedRune)
            {
                m_character.RuneAdded(node.AttachedRune, node.Settings);
            }
        }
    }

    public bool CanAfford(RuneGridPosition position)
    {
        // Equal values pass; for example, 1 skill point against a cost of 1 is affordable.
        return (m_character.GetStat(Stats.Utility.SkillPoints, Stats.Range.Current) >= m_gridInfo.GetNode(position).m_activateCost);
    }

    public bool IsBroken(RuneGridPosition position)
    {
        GameRuneNode node = GetNode(position);
        return node == null || node.IsBroken;
    }

    /// <summary>
    /// Checks the four edge neighbours in the order left, up, right, down. Neighbours outside the
    /// bounds have no node and count as not activated, so edge cells rely only on their inner
    /// neighbours.
    /// </summary>
    public bool IsNextToActivatedNode(RuneGridPosition position)
    {
        RuneGridPosition newPosition = position.MoveLeft();
        if (IsActivated(newPosition))
        {
            return true;
        }
        newPosition = position.MoveUp();
        if (IsActivated(newPosition))
        {
            return true;
        }
        newPosition = position.MoveRight();
        if (IsActivated(newPosition))
        {
            return true;
        }
        newPosition = position.MoveDown();
        if (IsActivated(newPosition))
        {
            return true;
        }
        return false;
    }

    public bool IsActivated(RuneGridPosition position)
    {
        GameRuneNode node = GetNode(position);
        return node != null && node.Activated;
    }

    public bool HasAttachedRune(RuneGridPosition position)
    {
        GameRuneNode node = GetNode(position);
        return node != null && node.AttachedRune;
    }

    public bool IsRuneLocked(RuneGridPosition position)
    {
        GameRuneNode node = GetNode(position);
        return node != null && node.AttachedRune && node.AttachedRune.m_locked;
    }

    private bool IsRuneAttached(RuneGridPosition position)
    {
        GameRuneNode node = GetNode(position);
        return node != null && node.AttachedRune;
    }

    public GameRuneNode GetNode(RuneGridPosition position)
    {
        if (position.IsValid)
        {
            for (int i = 0; i < m_gameNodes.Count; ++i)
            {
                if (m_gameNodes[i].Position == position)
                {
                    return m_gameNodes[i];
                }
            }
        }
        return null;
    }

    public bool HasRune(int runeID)
    {
        for (int x = RuneManager.m_gridPositionMin.X; x < RuneManager.m_gridPositionMax.X; ++x)
        {
            for (int y = RuneManager.m_gridPositionMin.Y; y < RuneManager.m_gridPositionMax.Y; ++y)
            {
                RuneGridPosition position = new RuneGridPosition(x, y);
                GameRuneNode node = GetNode(position);
                if (node != null && node.AttachedRune && FoMGUID.IsID(node.AttachedRune.ID, runeID))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first match in node order, which is x-major. When nothing matches, the out
    /// position is the default (0, 0) and the result is false.
    /// </summary>
    public bool GetRunePosition(int runeID, out RuneGridPosition foundPosition)
    {
        for (int i = 0; i < m_gameNodes.Count; ++i)
        {
            GameRuneNode node = m_gameNodes[i];
            if (node != null && node.AttachedRune && FoMGUID.IsID(node.AttachedRune.ID, runeID))
            {
                foundPosition = node.Position;
                return true;
            }
        }
        foundPosition = new RuneGridPosition();
        return false;
    }

    /// <summary>
    /// Counts every node holding a rune with that ID, whether or not the node is activated.
    /// </summary>
    public int GetRuneQuantity(int runeID)
    {
        int quantity = 0;
        for (int i = 0; i < m_gameNodes.Count; ++i)
        {
            GameRuneNode node = m_gameNodes[i];
            if (node != null && node.AttachedRune && FoMGUID.IsID(node.AttachedRune.ID, runeID))
            {
                quantity++;
            }
        }
        return quantity;
    }

    /// <summary>
    /// Activates every inactive cell that has authored settings through ActivateNode, so runes are
    /// created or reported as usual. Skill points are not checked.
    /// </summary>
    public void UnlockEntireGrid()
    {
        for (int x = RuneManager.m_gridPositionMin.X; x < RuneManager.m_gridPositionMax.X; ++x)
        {
            for (int y = RuneManager.m_gridPositionMin.Y; y < RuneManager.m_gridPositionMax.Y; ++y)
            {
                RuneGridPosition position = new RuneGridPosition(x, y);
                GameRuneNode node = GetNode(position);
                if (node.Settings != null && !node.Activated)
                {
                    ActivateNode(node.Position);
                }
            }
        }
    }

    /// <summary>
    /// The denominator is the whole grid, broken cells included, and only activated nodes holding a
    /// rune are counted. For example, 10 such nodes on a 5 by 5 grid give 0.4.
    /// </summary>
    public float GetFillRate()
    {
        int totalCount = 0;
        int activatedCount = 0;
        for (int x = RuneManager.m_gridPositionMin.X; x < RuneManager.m_gridPositionMax.X; ++x)
        {
            for (int y = RuneManager.m_gridPositionMin.Y; y < RuneManager.m_gridPositionMax.Y; ++y)
            {
                totalCount++;
                RuneGridPosition position = new RuneGridPosition(x, y);
                GameRuneNode node = GetNode(position);
                if (node.AttachedRune != null && node.Activated)
                {
                    activatedCount++;
                }
            }
        }

        return ((float)activatedCount / (float)totalCount);
    }

    /// <summary>
    /// Looks up the authored origin node, then returns the rune in the matching runtime node, or
    /// null if either is missing.
    /// </summary>
    public RuneItem GetAttachedOriginRune()
    {
        DatabaseRuneNode databaseNode = m_gridInfo.GetOriginNode();
        if (databaseNode != null)
        {
            GameRuneNode node = GetNode(databaseNode.Position);
            if (node != null)
            {
                return node.AttachedRune;
            }
        }

        return null;
    }
}
