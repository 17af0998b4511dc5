/*
 * A DevExpress tree list node that also acts as an abstract tree node, a presentable item and a
 * tree cell presentation. Child removal and creation go through the owning control's NodePool.
 * Removed nodes are handed to the pool, skipped by Children inside a transaction, and reused by
 * AddChild. DevExpressHiddenRootNode stands for the invisible top level. It has no Parent, its
 * children are the control's top-level Nodes, and it keeps its own expansion flag. The sibling and
 * next/previous helpers walk the tree in display (pre-order) order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.Annotations;
using JetBrains.CommonControls;
using JetBrains.UI.AbstractTreeBuilder;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  public class DevExpressTreeNode : TreeListNode, IAbstractTreeNode, IPresentableItem, ITreeCellPresentation
  {
    private readonly PresentableItemImageCollection myImages = new PresentableItemImageCollection();
    private RichText myRichText = RichText.Empty;
    private Size myRichTextSize = Size.Empty;
    private Color myRowBackColor = Color.Empty;

    public DevExpressTreeNode(int id, TreeListNodes owner) : base(id, owner)
    {
    }

    /// <summary>
    /// Casts the owning TreeList, so the node must belong to a DevExpressTreeControl; a detached
    /// node yields null.
    /// </summary>
    protected internal DevExpressTreeControl DevExpressTreeControl
    {
      get { return (DevExpressTreeControl) TreeList; }
    }

    /// <summary>
    /// Top-level nodes have no DevExpress ParentNode, so they report the control's Root instead.
    /// This gives the abstract tree a single root; the Root itself gets null.
    /// </summary>
    public virtual IAbstractTreeNode Parent
    {
      get
      {
        if (ParentNode == null && DevExpressTreeControl.Root != this)
        {
          return DevExpressTreeControl.Root;
        }
        return (IAbstractTreeNode)ParentNode;
      }
    }

    /// <summary>
    /// The query is lazy, so the pool is checked when the result is enumerated, not when this
    /// method is called.
    /// </summary>
    protected IEnumerable<IAbstractTreeNode> FilteredCollection(ICollection nodes)
    {
      var pool = DevExpressTreeControl.NodePool;
      return from node in nodes.Cast<DevExpressTreeNode>() where !pool.IsFiltered(node) select (IAbstractTreeNode)node;
    }

    /// <summary>
    /// Pooled nodes are hidden only inside a transaction; outside one, every DevExpress child is
    /// returned.
    /// </summary>
    public virtual IEnumerable<IAbstractTreeNode> Children
    {
      get { return DevExpressTreeControl.InsideTransaction ? FilteredCollection(Nodes) : Nodes.Cast<IAbstractTreeNode>(); }
    }

    /// <summary>
    /// Raises ExpandedChanged only when the base property actually took the new value.
    /// </summary>
    public override bool Expanded
    {
      get { return base.Expanded; }
      set
      {
        if (base.Expanded != value)
        {
          base.Expanded = value;
          if (base.Expanded == value)
          {
            // set value is deferred
            DevExpressTreeControl.RaiseExpandedChanged(this);
          }
        }
      }
    }

    /// <summary>
    /// Reuses a node from the pool for this parent when one is available. Otherwise it appends a
    /// new node with no cell values under this node.
    /// </summary>
    public virtual IAbstractTreeNode AddChild()
    {
      var node = DevExpressTreeControl.NodePool.Alloc(this);
      if (node != null)
      {
        return node;
      }
      return (IAbstractTreeNode)DevExpressTreeControl.AppendNode(EmptyList<object>.InstanceList, this);
    }

    IAbstractTreeNode IAbstractTreeNode.AddDummyChild()
    {
      return AddChild();
    }

    /// <summary>
    /// The child is handed to the control's node pool rather than deleted from the DevExpress
    /// collection.
    /// </summary>
    void IAbstractTreeNode.RemoveChild(IAbstractTreeNode child)
    {
      DevExpressTreeControl.NodePool.Add((DevExpressTreeNode) child);
    }

    /// <summary>
    /// Sorts the underlying ArrayList in place by reading the private "nodes" field of
    /// TreeListNodes through reflection. For the hidden root, it sorts the control's top-level
    /// collection. LayoutChanged makes the control pick up the reordered list, and Begin/EndUpdate
    /// bracket the work even if sorting throws.
    /// </summary>
    void IAbstractTreeNode.SortChildren(IComparer<IAbstractTreeNode> comparer)
    {
      DevExpressTreeControl.BeginUpdate();
      try
      {
        // GetField returns null if the DevExpress field is not named "nodes".
        var fi = typeof (TreeListNodes).GetField("nodes",
          System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var childArray = (System.Collections.ArrayList) fi.GetValue(this is DevExpressHiddenRootNode ? DevExpressTreeControl.Nodes : Nodes);
        childArray.Sort(new NodeComparerProxy(DevExpressTreeControl, comparer));
        DevExpressTreeControl.LayoutChanged();
      }
      finally
      {
        DevExpressTreeControl.EndUpdate();
      }
    }

    IPresentableItem IAbstractTreeNode.PresentableItem
    {
      get { return this; }
    }

    /// <summary>
    /// No custom element is supported: the getter always returns null and assignments are ignored.
    /// </summary>
    public System.Windows.UIElement CustomUiElement
    {
      get { return null; }
      set { }
    }

    /// <summary>
    /// Returns false when the node has no control, is filtered by the pool, or is no longer in its
    /// parent's (or the top-level) collection.
    /// </summary>
    public virtual bool IsValid
    {
      get
      {
        DevExpressTreeControl treeControl = DevExpressTreeControl;
        if (treeControl == null)
        {
          return false;
        }
        if (treeControl.NodePool.IsFiltered(this))
        {
          return false;
        }
        TreeListNodes parentNodes = ParentNode == null ? treeControl.Nodes : ParentNode.Nodes;
        return parentNodes.IndexOf(this) >= 0;
      }
    }

    public PresentableItemImageCollection Images
    {
      get { return myImages; }
    }

    /// <summary>
    /// A null value is stored as RichText.Empty, and the cached size is cleared so the next
    /// GetRichTextSize recomputes it.
    /// </summary>
    public RichText RichText
    {
      get { return myRichText; }
      set
      {
        myRichText = value == null ? RichText.Empty : value;
        myRichTextSize = Size.Empty;
      }
    }

    public void Clear()
    {
      myImages.Clear();
      RichText = RichText.Empty;
    }

    /// <summary>
    /// The size is measured once and cached until RichText is set again. Later calls with a
    /// different graphics or renderParams return the cached value.
    /// </summary>
    public Size GetRichTextSize(Graphics graphics, JetBrains.UI.RichText.RenderParams renderParams)
    {
      if (graphics == null)
        throw new System.ArgumentNullException("graphics");
      if (renderParams == null)
        throw new System.ArgumentNullException("renderParams");

      if (myRichTextSize.IsEmpty)
      {
        myRichTextSize = myRichText.GetSize(graphics, renderParams);
      }
      return myRichTextSize;
    }

    public Color RowBackColor
    {
      get { return myRowBackColor; }
      set { myRowBackColor = value; }
    }

    public DevExpressTreeNode Node
    {
      [NotNull] get { return this; }
    }

    /// <summary>
    /// Returns a node to a blank state. It sets base.Expanded directly, so no ExpandedChanged event
    /// is raised.
    /// </summary>
    public void ResetNodeState()
    {
      Clear();
      myRowBackColor = Color.Empty;
      base.Expanded = false;
      ImageIndex = -1;
      StateImageIndex = -1;
      Tag = null;
    }

    public DevExpressTreeNode GetFirstChild()
    {
      return (DevExpressTreeNode) (Nodes.Count > 0 ? Nodes[0] : null);
    }

    public DevExpressTreeNode GetLastChild()
    {
      return (DevExpressTreeNode) (Nodes.Count > 0 ? Nodes[Nodes.Count-1] : null);
    }

    /// <summary>
    /// Returns null for a node whose Parent is null, and for the last node in its collection.
    /// </summary>
    public DevExpressTreeNode GetNextSibling()
    {
      if (Parent == null)
      {
        return null;
      }
      var parentNodes = ParentNode == null ? DevExpressTreeControl.Nodes : ParentNode.Nodes;
      int nextIndex = parentNodes.IndexOf(this) + 1;
      return (DevExpressTreeNode) (parentNodes.Count > nextIndex ? parentNodes[nextIndex] : null);
    }

    public DevExpressTreeNode GetPrevSibling()
    {
      if (Parent == null)
      {
        return null;
      }
      var parentNodes = ParentNode == null ? DevExpressTreeControl.Nodes : ParentNode.Nodes;
      int prevIndex = parentNodes.IndexOf(this) - 1;
      return (DevExpressTreeNode) (prevIndex >= 0 ? parentNodes[prevIndex] : null);
    }

    /// <summary>
    /// Pre-order successor. processChildren descends even into collapsed nodes, and doExpand
    /// expands this node first. Otherwise the walk climbs ancestors until one has a next sibling.
    /// Example: from A2, the last child of A, it returns A's next sibling B.
    /// </summary>
    public DevExpressTreeNode GetNextNode(bool processChildren, bool doExpand)
    {
      if (doExpand && !Expanded)
      {
        Expanded = true;
      }

      if (processChildren || Expanded)
      {
        var firstChild = GetFirstChild();
        if (firstChild != null)
        {
          return firstChild;
        }
      }

      for (var node = this; node != null; node = (DevExpressTreeNode) node.Parent)
      {
        var nextSibling = node.GetNextSibling();
        if (nextSibling != null)
        {
          return nextSibling;
        }
      }

      return null;
    }

    /// <summary>
    /// Pre-order predecessor. It takes the previous sibling and descends repeatedly to its last
    /// child. With no previous sibling, it returns Parent, which is the hidden root for top-level
    /// nodes.
    /// </summary>
    public DevExpressTreeNode GetPrevNode(bool processChildren, bool doExpand)
    {
      var prevNode = GetPrevSibling();
      while (prevNode != null)
      {
        if (doExpand && !prevNode.Expanded)
        {
          prevNode.Expanded = true;
        }

        if (processChildren || prevNode.Expanded)
        {
          var lastChild = prevNode.GetLastChild();
          if (lastChild != null)
          {
            prevNode = lastChild;
            continue;
          }
        }

        return prevNode;
      }

      return (DevExpressTreeNode) Parent;
    }

    /// <summary>
    /// Adapts the typed comparer to the non-generic IComparer that ArrayList.Sort needs. Nodes
    /// filtered by the pool compare greater, so they gather at the end, and two filtered nodes
    /// compare equal.
    /// </summary>
    private class NodeComparerProxy : IComparer
    {
      [NotNull] private readonly IComparer<IAbstractTreeNode> myComparer;
      [NotNull] private readonly DevExpressTreeControl myTreeControl;

      public NodeComparerProxy(DevExpressTreeControl treeControl, IComparer<IAbstractTreeNode> comparer)
      {
        myComparer = comparer;
        myTreeControl = treeControl;
      }

      public int Compare(object x, object y)
      {
        var pool = myTreeControl.NodePool;

        var node1 = (DevExpressTreeNode)x;
        var node2 = (DevExpressTreeNode)y;

        if (pool.IsFiltered(node1))
          return pool.IsFiltered(node2) ? 0 : 1;

        if (pool.IsFiltered(node2))
          return -1;

        return myComparer.Compare(node1, node2);
      }
    }
  }

  /// <summary>
  /// IsValid is always false here, and AddChild passes a null parent so new nodes land at the
  /// control's top level.
  /// </summary>
  internal class DevExpressHiddenRootNode : DevExpressTreeNode
  {
    private bool myExpanded;

    public DevExpressHiddenRootNode(int id, TreeListNodes owner) : base(id, owner)
    {
    }

    public override IAbstractTreeNode Parent
    {
      get { return null; }
    }

    public override IEnumerable<IAbstractTreeNode> Children
    {
      get { return FilteredCollection(DevExpressTreeControl.Nodes); }
    }

    public override IAbstractTreeNode AddChild()
    {
      var node = DevExpressTreeControl.NodePool.Alloc(this);
      if (node != null)
      {
        return node;
      }
      return (IAbstractTreeNode)DevExpressTreeControl.AppendNode(EmptyList<object>.InstanceList, null);
    }

    /// <summary>
    /// There is no DevExpress expansion behind the hidden root, so the flag is stored locally and
    /// the event is raised on every real change.
    /// </summary>
    public override bool Expanded
    {
      get { return myExpanded; }
      set
      {
        if (myExpanded != value)
        {
          myExpanded = value;
          DevExpressTreeControl.RaiseExpandedChanged(this);
        }
      }
    }

    public override bool IsValid
    {
      get { return false; }
    }
  }
}
