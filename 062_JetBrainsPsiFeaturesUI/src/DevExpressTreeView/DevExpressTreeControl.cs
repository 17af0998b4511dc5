using System;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  /// <summary>
  /// The tree list whose nodes are <see cref="DevExpressTreeNode"/>s under a hidden root, with the pool that keeps the
  /// nodes removed while the nodes are transferred, for reuse, until the transfer ends.
  /// </summary>
  public class DevExpressTreeControl : TreeList
  {
    public DevExpressTreeControl()
    {
      NodePool = new NodePool(this);
      Root = new DevExpressHiddenRootNode(-1, Nodes);
    }

    internal NodePool NodePool { get; private set; }

    /// <summary>The hidden root, whose children are the top-level nodes.</summary>
    public DevExpressTreeNode Root { get; private set; }

    /// <summary>While the nodes are transferred, removed nodes wait in the pool and are not among their parents' children.</summary>
    public bool InsideTransaction { get; private set; }

    /// <summary>Whether a selected row is drawn across the whole row, in its row's look.</summary>
    public bool FullRowSelect { get; set; }

    /// <summary>A node was expanded or collapsed.</summary>
    public event Action<DevExpressTreeNode> ExpandedChanged;

    public void BeginTransaction()
    {
      BeginUpdate();
      InsideTransaction = true;
    }

    /// <summary>Drops the nodes still in the pool from their parents.</summary>
    public void EndTransaction()
    {
      try
      {
        NodePool.Flush();
      }
      finally
      {
        InsideTransaction = false;
        EndUpdate();
      }
    }

    protected internal void RaiseExpandedChanged(DevExpressTreeNode node)
    {
      var handler = ExpandedChanged;
      if (handler != null)
        handler(node);
    }

    protected override TreeListNode CreateNode(int nodeId, TreeListNodes owner)
    {
      return new DevExpressTreeNode(nodeId, owner);
    }
  }
}
