/*
 * Stores a character's authored rune grid as a flat list of node settings, looked up by scanning
 * for a matching position or for the origin type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DatabaseRuneGrid
{
    [SerializeField]
    private List<DatabaseRuneNode> m_nodes = new List<DatabaseRuneNode>();

    public List<DatabaseRuneNode> Nodes
    {
        get { return m_nodes; }
    }

    public void AddNode(int x, int y)
    {
        AddNode(new DatabaseRuneNode(x, y));
    }

    public void AddNode(DatabaseRuneNode node)
    {
        m_nodes.Add(node);
    }

    public void RemoveNode(DatabaseRuneNode node)
    {
        m_nodes.Remove(node);
    }

    /// <summary>
    /// Returns the first node at that position, or null for a cell with no settings. AddNode does
    /// not reject duplicates, so a later node at the same position is never found here.
    /// </summary>
    public DatabaseRuneNode GetNode(RuneGridPosition position)
    {
        for (int i = 0; i < m_nodes.Count; ++i)
        {
            if (m_nodes[i].Position == position)
            {
                return m_nodes[i];
            }
        }
        return null;
    }

    public DatabaseRuneNode GetOriginNode()
    {
        for (int i = 0; i < m_nodes.Count; ++i)
        {
            if (m_nodes[i].GetMainType() == GameRuneNode.RuneType.Origin)
            {
                return m_nodes[i];
            }
        }
        return null;
    }
}
