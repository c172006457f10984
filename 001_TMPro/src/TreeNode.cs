using System;
using System.Collections.Generic;

/// <summary>
/// Composite data structure: a node with children and parents.
///
/// Additional Corrections:
/// 
/// - http://forum.unity3d.com/threads/77826-RESOLVED-Tree-Structures-in-Javascript
/// - http://forum.unity3d.com/threads/9930-How-do-I-make-a-Tree
/// - http://gamedev.stackexchange.com/questions/16953/unity3d-storing-tree-node-structures-for-inventory
/// - https://msdn.microsoft.com/en-us/library/dn169218.aspx
///
/// > "a node can only have one parent (multiple parents don't form a tree)"
///   http://stackoverflow.com/questions/5028901/trees-recursive-data-structures/5030520#5030520
/// </summary>
public class TreeNode
{
    /// <summary>
    /// A node's children list is the same list its parents edit when linking or unlinking.
    /// </summary>
    protected List<TreeNode> _children = new List<TreeNode>();
    protected List<TreeNode> _parents = new List<TreeNode>();

    public TreeNode() { }

    public TreeNode(TreeNode parent)
    {
        AddParent(parent);
    }

    /// <summary>
    /// ONLY USE TO SET ROOT
    /// </summary>
    public List<TreeNode> children { get { return _children; } protected set { _children = value; } }

    /// <summary>
    /// Gets the parent. Objects in DAG could have multiple parents.
    /// </summary>
    /// <returns>The parent.</returns>
    /// http://en.wikipedia.org/wiki/Directed_acyclic_graph
    public List<TreeNode> GetParents()
    {
        return _parents;
    }

    /// <summary>
    /// Do not add yourself as a parent (infinite loop)
    /// </summary>
    /// <param name="newParent">Parent.</param>
    public void AddParent(TreeNode newParent)
    {
        // A null parent is ignored, so the constructor with null creates a root.
        if (newParent != null && !_parents.Contains(newParent)) // avoid recursion
        {
            _parents.Add(newParent);
            // add parent as both ways connection
            if (!newParent.children.Contains(this))
            {
                newParent.children.Add(this);
            }
        }
    }

    /// <summary>
    /// Disconnects from the given parent, or from all parents when none is given
    /// </summary>
    /// <param name="oldParent">Old parent.</param>
    public void Disconnect(TreeNode oldParent = null)
    {
        // Removing from each parent's list while iterating _parents is fine, since the two lists
        // differ.
        if (oldParent == null)
        {
            // disconnect from all
            for (int i = 0; i < _parents.Count; ++i)
            {
                _parents[i].children.Remove(this);
            }
            _parents.Clear();
        }
        else
        {
            // disconnect from one
            oldParent.children.Remove(this);
            // Removing a parent that was never linked returns false and changes nothing.
            _parents.Remove(oldParent);
        }
    }

    public bool isRoot
    {
        get { return _parents.Count == 0; }
    }

    public bool isLeaf
    {
        get { return children == null || children.Count == 0; }
    }

    /// <summary>
    /// Recursive traversal to dump tree into a list.
    /// </summary>
    /// <param name="nodes">Nodes.</param>
    public List<TreeNode> Flatten(List<TreeNode> nodes = null)
    {
        if (nodes == null)
        {
            nodes = new List<TreeNode>();
        }
        // A node without parents is left out of the result, though its descendants are still
        // gathered. The visited check skips nodes shared through several parents.
        if (!isRoot && !nodes.Contains(this))
        {
            nodes.Add(this);
        }

        // flatten children
        for (int i = 0; i < children.Count; ++i)
        {
            TreeNode t = children[i];
            if (!nodes.Contains(t))
            {
                t.Flatten(nodes);
            }
        }
        return nodes;
    }

    /// <summary>
    /// Returns all leaf nodes.
    /// </summary>
    /// <returns>The leaves.</returns>
    public List<TreeNode> GetLeaves()
    {
        // There is no visited check: a leaf reached by two paths is listed twice, and a cycle
        // would recurse without end.
        List<TreeNode> leaves = new List<TreeNode>();
        if (isLeaf)
        {
            leaves.Add(this);
        }
        else
        {
            foreach (TreeNode t in children)
            {
                leaves.AddRange(t.GetLeaves());
            }
        }
        return leaves;
    }
}
