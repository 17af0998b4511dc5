using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.Annotations;
using JetBrains.UI.AbstractTreeBuilder;
using JetBrains.Util;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  /// <summary>Helper class that facilitates node data re-using.</summary>
  internal class NodePool
  {
    private readonly DevExpressTreeControl myTreeControl;

    public NodePool(DevExpressTreeControl treeControl)
    {
      myTreeControl = treeControl;
    }

    /// <summary>
    /// List of nodes which are passed to the filter and are expected to be actually filtered.
    /// Used for quick search.
    /// </summary>
    private JetHashSet<DevExpressTreeNode> myNodes = new JetHashSet<DevExpressTreeNode>();

    /// <summary>
    /// List of child nodes keyed off their parents.
    /// This information is necessary for proper freeing the nodes, it also can be used to 
    /// determine whether child nodes for the parent should be actually retrieved or not.
    /// </summary>
    private OneToSetMap<IAbstractTreeNode, DevExpressTreeNode> myChildren = new OneToSetMap<IAbstractTreeNode, DevExpressTreeNode>();


    /// <summary>Registers all nodes for filtering and rebuilding parent-child relationships.</summary>
    public void Add(DevExpressTreeNode node)
    {
      // Registers the node and its whole subtree, recursively; root-level nodes with no parent go
      // into the filter set but not the children map.
      myNodes.Add(node);
      if (node.Parent != null)
        myChildren.Add(node.Parent, node);
      foreach (DevExpressTreeNode subnode in node.Nodes)
        Add(subnode);
    }

    /// <summary>Used to optimize setting filter to NULL. In this case filter should not be called.</summary>
    public bool IsFiltered(DevExpressTreeNode node)
    {
      return myNodes.Contains(node);
    }

    /// <summary>
    /// Re-uses previously allocated node from the pool.
    /// Matching is based on the node's parent only.
    /// </summary>
    [CanBeNull]
    public DevExpressTreeNode Alloc(DevExpressTreeNode parent)
    {
      // make it getting node only if its parent exists in the tree
      if (!myChildren.ContainsKey(parent))
        return null;

      // get one of existing nodes
      foreach (var node in myChildren[parent])
      {
        // remove from the pool
        myChildren.Remove(parent, node);
        myNodes.Remove(node);
        // make it cleaner
        node.ResetNodeState();
        return node;
      }
      return null;
    }

    /// <summary>
    /// Removes all unreleased nodes from their parents to allow GC.
    /// Should be used at the end of nodes transferring.
    /// </summary>
    public void Flush()
    {
      // Nodes still in the pool are removed directly from the internal list through reflection;
      // the field name "nodes" must match the TreeListNodes implementation.
      foreach (DevExpressTreeNode ipnode in myChildren.Keys)
      {
        var field = typeof(TreeListNodes).GetField("nodes", BindingFlags.Instance | BindingFlags.NonPublic);
        // The hidden root's children are held by the tree control's own collection.
        var list = (ArrayList)field.GetValue(ipnode is DevExpressHiddenRootNode ?
          myTreeControl.Nodes : ipnode.Nodes);

        foreach (var inode in myChildren[ipnode])
        {
          list.Remove(inode);
        }
        // When every child has been removed, HasChildren is cleared so no expand button is left
        // behind.
        if (list.Count == 0)
          ipnode.HasChildren = false; // have to tell TreeList that node had children
      }
      // Both sets are emptied, so each Flush ends one transfer.
      myChildren.Clear();
      myNodes.Clear();
    }
  }
}
