// Stand-in for DevExpress's list of a tree list's nodes (not served): the child nodes of a node, or the top-level nodes
// of the tree list, in order, kept in a list of its own.
using System.Collections;

namespace DevExpress.XtraTreeList.Nodes
{
  public class TreeListNodes : ICollection
  {
    private readonly ArrayList nodes = new ArrayList();

    public TreeListNodes(TreeList treeList, TreeListNode parentNode)
    {
      TreeList = treeList;
      ParentNode = parentNode;
    }

    public TreeList TreeList { get; }

    /// <summary>The node whose children these are; null for the top-level nodes.</summary>
    public TreeListNode ParentNode { get; }

    public int Count => nodes.Count;

    public TreeListNode this[int index] => (TreeListNode) nodes[index];

    public int IndexOf(TreeListNode node) => nodes.IndexOf(node);

    /// <summary>The first node of the list; null for none.</summary>
    public TreeListNode FirstNode => Count > 0 ? this[0] : null;

    internal void Add(TreeListNode node) => nodes.Add(node);

    public void Clear() => nodes.Clear();

    public IEnumerator GetEnumerator() => nodes.GetEnumerator();

    public void CopyTo(System.Array array, int index) => nodes.CopyTo(array, index);

    public object SyncRoot => nodes.SyncRoot;

    public bool IsSynchronized => false;
  }
}
