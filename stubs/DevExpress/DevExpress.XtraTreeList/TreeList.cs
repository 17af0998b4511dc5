// Stand-in for DevExpress's tree list (not served): a WinForms control that holds a tree of nodes; a node is appended
// under its parent (at the top level for none), made by CreateNode, which a derived tree list overrides to make its own
// nodes; updates are batched between BeginUpdate and EndUpdate; the focus is on one node or none; its looks and the
// layout of its rows are kept. It draws nothing.
using System;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
  public class TreeList : Control
  {
    private int myNextId;

    public TreeList()
    {
      Nodes = new TreeListNodes(this, null);
      ViewInfo = new ViewInfo.TreeListViewInfo(this);
    }

    /// <summary>The looks of the tree list's parts.</summary>
    public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();

    /// <summary>The layout of the rows.</summary>
    public ViewInfo.TreeListViewInfo ViewInfo { get; }

    /// <summary>The height of a row, in pixels.</summary>
    public int RowHeight { get; set; } = 18;

    /// <summary>Whether the tree list has the focus.</summary>
    public bool HasFocus => Focused;

    /// <summary>The top-level nodes.</summary>
    public TreeListNodes Nodes { get; }

    private TreeListNode myFocusedNode;

    /// <summary>The node that has the focus; null for none. Setting another tells FocusedNodeChanged.</summary>
    public TreeListNode FocusedNode
    {
      get => myFocusedNode;
      set
      {
        if (myFocusedNode == value)
          return;
        var oldNode = myFocusedNode;
        myFocusedNode = value;
        FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(oldNode, value));
      }
    }

    public event FocusedNodeChangedEventHandler FocusedNodeChanged;

    /// <summary>The nodes selected; a change tells SelectionChanged.</summary>
    public TreeListMultiSelection Selection => mySelection ?? (mySelection = new TreeListMultiSelection(() => SelectionChanged?.Invoke(this, EventArgs.Empty)));

    private TreeListMultiSelection mySelection;

    public event EventHandler SelectionChanged;

    private int myTopVisibleNodeIndex;

    /// <summary>The index of the first row shown (scrolled vertically); setting another tells TopVisibleNodeIndexChanged.</summary>
    public int TopVisibleNodeIndex
    {
      get => myTopVisibleNodeIndex;
      set
      {
        if (myTopVisibleNodeIndex == value)
          return;
        myTopVisibleNodeIndex = value;
        TopVisibleNodeIndexChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public event EventHandler TopVisibleNodeIndexChanged;

    private int myLeftCoord;

    /// <summary>How far the rows are scrolled horizontally; setting another tells LeftCoordChanged.</summary>
    public int LeftCoord
    {
      get => myLeftCoord;
      set
      {
        if (myLeftCoord == value)
          return;
        myLeftCoord = value;
        LeftCoordChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public event EventHandler LeftCoordChanged;

    /// <summary>How many BeginUpdate calls wait for their EndUpdate.</summary>
    protected int UpdateLockCount { get; private set; }

    /// <summary>Makes a node under the parent (at the top level for null) and appends it after the parent's others; the
    /// data are the values of its cells (an array, or the one value), which the stand-in doesn't draw.</summary>
    public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
    {
      var owner = parentNode?.Nodes ?? Nodes;
      var node = CreateNode(myNextId++, owner);
      node.CellValues = nodeData as object[] ?? (nodeData == null ? new object[0] : new[] { nodeData });
      owner.Add(node);
      return node;
    }

    /// <summary>Makes a node of the owner's list.</summary>
    protected virtual TreeListNode CreateNode(int nodeId, TreeListNodes owner) => new TreeListNode(nodeId, owner);

    public void BeginUpdate() => UpdateLockCount++;

    public void EndUpdate()
    {
      if (UpdateLockCount > 0 && --UpdateLockCount == 0)
        LayoutChanged();
    }

    /// <summary>Lays the rows out again after the nodes changed.</summary>
    public virtual void LayoutChanged() => Invalidate();
  }
}
