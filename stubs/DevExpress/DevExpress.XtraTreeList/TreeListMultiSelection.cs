// Stand-in for DevExpress's selection of a tree list's nodes (not served): the nodes selected, in the order they were
// added; each change is told to the tree list.
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
  public class TreeListMultiSelection : IEnumerable
  {
    private readonly List<TreeListNode> myNodes = new List<TreeListNode>();
    private readonly Action myChanged;

    public TreeListMultiSelection(Action changed)
    {
      myChanged = changed;
    }

    public int Count => myNodes.Count;

    public TreeListNode this[int index] => myNodes[index];

    public void Add(TreeListNode node)
    {
      if (node == null || myNodes.Contains(node))
        return;
      myNodes.Add(node);
      myChanged();
    }

    public void Clear()
    {
      if (myNodes.Count == 0)
        return;
      myNodes.Clear();
      myChanged();
    }

    public IEnumerator GetEnumerator() => myNodes.GetEnumerator();
  }
}
