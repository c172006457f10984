/*
 * Undirected graph node. Connect links two nodes both ways through their children lists, so
 * children holds every neighbour. Flatten walks the graph depth-first and collects each reachable
 * node once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GraphNode
{
    protected List<GraphNode> _children = new List<GraphNode>();

    public GraphNode() { }

    public GraphNode(GraphNode parent)
    {
        Connect(parent);
    }

    public List<GraphNode> children
    {
        get { return _children; }
        protected set { _children = value; }
    }

    public bool IsRoot { private set; get; }

    public void Connect(GraphNode other)
    {
        // Both checks keep each link symmetric and free of duplicates.
        if (!children.Contains(other))
        {
            children.Add(other);
        }
        if (!other.children.Contains(this))
        {
            other.children.Add(this);
        }
    }

    public List<GraphNode> Flatten(List<GraphNode> nodes = null)
    {
        if (nodes == null)
        {
            nodes = new List<GraphNode>();
        }
        if (!nodes.Contains(this))
        {
            nodes.Add(this);
        }

        // flatten children
        for (int i = 0; i < children.Count; ++i)
        {
            // Every link is two-way, so without this check A and B would recurse into each other
            // endlessly.
            if (!nodes.Contains(children[i]))
            {
                children[i].Flatten(nodes);
            }
        }
        return nodes;
    }
}
