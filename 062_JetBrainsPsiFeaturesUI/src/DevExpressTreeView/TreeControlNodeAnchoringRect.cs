/*
 * Tracks the rectangle of a DevExpress TreeList row, in the tree control's client coordinates, as
 * an AnchoringRect for placing popups. It works in one of two modes. It can follow a fixed node,
 * computed once at construction, or it can follow the focused node, recomputed on every
 * SelectionChanged. When the lifetime ends, all references to the control, node and column are
 * dropped. ClientToScreen then refuses to run. The ClientToScreen result nests this rectangle
 * inside the control's window rectangle.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.CrossFramework;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.UI;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  public class TreeControlNodeAnchoringRect : AnchoringRect
  {
    /// <summary>
    /// Stored, but UpdateAnchor never reads it. The anchor always uses the row's DataBounds,
    /// whatever column is given.
    /// </summary>
    [CanBeNull] private TreeListColumn myColumn;
    [CanBeNull] private TreeListNode myNode;
    private TreeList myTreeControl;

    public TreeControlNodeAnchoringRect(
      [NotNull] Lifetime lifetime,
      [NotNull] TreeList treeControl,
      [NotNull] TreeListNode node,
      [CanBeNull] TreeListColumn column)
      : this(lifetime, treeControl, node, column, false)
    {
    }

    public TreeControlNodeAnchoringRect(
      [NotNull] Lifetime lifetime,
      [NotNull] TreeList treeControl,
      [NotNull] TreeListNode node)
      : this(lifetime, treeControl, node, null, false)
    {
    }

    protected TreeControlNodeAnchoringRect(
      [NotNull] Lifetime lifetime,
      [NotNull] TreeList treeControl,
      TreeListNode node,
      TreeListColumn column,
      bool isNodeNullable)
      : base(lifetime)
    {
      if (treeControl == null)
        throw new ArgumentNullException("treeControl");
      // Only the protected path with isNodeNullable set to true, used by
      // CreateFromSelectionDynamic, accepts a null node. A null node means following the focused
      // node.
      if (isNodeNullable == false && node == null)
        throw new ArgumentNullException("node");

      myTreeControl = treeControl;
      myNode = node;
      myColumn = column;

      // Nulling the fields on termination makes UpdateAnchor a no-op afterwards. It also makes
      // ClientToScreen throw ObjectDisposedException.
      myLifetime.AddAction(
        () => {
                myTreeControl = null;
                myNode = null;
                myColumn = null;
              });

      // Only the dynamic mode subscribes. A fixed-node rectangle is not recomputed after
      // construction, even if the row moves.
      if (myNode == null)
        myLifetime.AddBracket(() => treeControl.SelectionChanged += OnSelectionChanged,
                              () => treeControl.SelectionChanged -= OnSelectionChanged);

      UpdateAnchor();
    }

    [NotNull]
    public static Anchoring2D[] DefaultAnchoringDispositions
    {
      get
      {
        // A new array is built on every call, so a caller may change it without affecting others.
        return new[]
                 {
                   new Anchoring2D(Anchoring.Right, Anchoring.VeryBottom), 
                   new Anchoring2D(Anchoring.Right, Anchoring.Top),
                   new Anchoring2D(Anchoring.Left, Anchoring.Left)
                 };
      }
    }

    public static TreeControlNodeAnchoringRect CreateFromNodeStatic(
      Lifetime lifetime, TreeList treeControl, TreeListNode node)
    {
      return new TreeControlNodeAnchoringRect(lifetime, treeControl, node, null);
    }

    public static TreeControlNodeAnchoringRect CreateFromSelectionDynamic(
      Lifetime lifetime, TreeList treeControl)
    {
      return new TreeControlNodeAnchoringRect(lifetime, treeControl, null, null, true);
    }

    [NotNull]
    public NestedAnchoringRect ClientToScreen(
      [NotNull] Lifetime lifetime, [NotNull] IWindowsHookManager hookman)
    {
      if (lifetime == null)
        throw new ArgumentNullException("lifetime");
      if (hookman == null)
        throw new ArgumentNullException("hookman");
      if (myTreeControl == null)
        throw new ObjectDisposedException(GetType().AssemblyQualifiedName);

      // The intersection ends as soon as either this rectangle's lifetime or the caller's lifetime
      // ends. The nested rectangle never outlives either one.
      Lifetime brieflifetime = DataFlow.Lifetimes.CreateIntersection(myLifetime, lifetime);
      return new NestedAnchoringRect(brieflifetime, this, new WindowAnchoringRect(brieflifetime, myTreeControl, hookman));
    }

    private void OnSelectionChanged(object sender, EventArgs e)
    {
      UpdateAnchor();
    }

    private void UpdateAnchor()
    {
      if (myTreeControl == null)
        return;

      // A fixed node takes precedence. Otherwise the currently focused node is used, which may be
      // null when nothing is focused.
      TreeListNode node = myNode ?? myTreeControl.FocusedNode;
      if (node == null)
      {
        Rectangle.Value = new Rect();
        return;
      }

      // The row info is null when the view holds no row info for the node. In that case the anchor
      // collapses to an empty Rect, as it does when no node is found.
      RowInfo info = myTreeControl.ViewInfo.RowsInfo[node];
      if (info == null)
      {
        Rectangle.Value = new Rect();
        return;
      }
      Rectangle.Value = info.DataBounds.ToAvalonRect96();
    }
  }
}
