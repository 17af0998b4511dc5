// Stand-in for DevExpress's arguments of a tree list's focus moving from one node to another (not served).
using System;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
  public class FocusedNodeChangedEventArgs : EventArgs
  {
    public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node)
    {
      OldNode = oldNode;
      Node = node;
    }

    public TreeListNode OldNode { get; }

    public TreeListNode Node { get; }
  }
}
