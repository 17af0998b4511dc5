// Stand-in for DevExpress's node of a tree list (not served): its place among its parent's nodes, its child nodes,
// whether it is expanded and shown, its images' indices and tag, its cells' values; its siblings and first and last
// child; whether the tree list's selection holds it.
namespace DevExpress.XtraTreeList.Nodes
{
  public class TreeListNode
  {
    private readonly TreeListNodes myOwner;
    private bool myHasChildren;

    public TreeListNode(int id, TreeListNodes owner)
    {
      Id = id;
      myOwner = owner;
      Nodes = new TreeListNodes(owner?.TreeList, this);
    }

    public int Id { get; }

    public TreeList TreeList => myOwner?.TreeList;

    /// <summary>Null for a top-level node.</summary>
    public TreeListNode ParentNode => myOwner?.ParentNode;

    public TreeListNodes Nodes { get; }

    public virtual bool Expanded { get; set; }

    public TreeListNode FirstNode => Nodes.FirstNode;

    public TreeListNode LastNode => Nodes.Count > 0 ? Nodes[Nodes.Count - 1] : null;

    /// <summary>The node after it among its parent's nodes; null for the last.</summary>
    public TreeListNode NextNode => Sibling(1);

    /// <summary>The node before it among its parent's nodes; null for the first.</summary>
    public TreeListNode PrevNode => Sibling(-1);

    private TreeListNode Sibling(int offset)
    {
      var index = myOwner == null ? -1 : myOwner.IndexOf(this);
      return index < 0 || index + offset < 0 || index + offset >= myOwner.Count ? null : myOwner[index + offset];
    }

    public bool Selected => TreeList != null && System.Linq.Enumerable.Contains(System.Linq.Enumerable.Cast<TreeListNode>(TreeList.Selection), this);

    /// <summary>Whether the node shows an expand button: it has child nodes, or is said to have them.</summary>
    public bool HasChildren
    {
      get => myHasChildren || Nodes.Count > 0;
      set => myHasChildren = value;
    }

    /// <summary>Whether the node's row is shown (its filter may hide it).</summary>
    public bool Visible { get; set; } = true;

    /// <summary>Expands the node and all the nodes under it.</summary>
    public void ExpandAll()
    {
      Expanded = true;
      foreach (TreeListNode node in Nodes)
        node.ExpandAll();
    }

    public int ImageIndex { get; set; } = -1;

    public int StateImageIndex { get; set; } = -1;

    public object Tag { get; set; }

    /// <summary>The values of the node's cells, as it was appended with.</summary>
    internal object[] CellValues { get; set; } = new object[0];

    /// <summary>The values of its cells, separated by bars.</summary>
    public override string ToString() => string.Join(" | ", CellValues);
  }
}
