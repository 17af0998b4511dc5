/*
 * Ties a popup's context to a DevExpress TreeList. It turns tree events into the base class's
 * notifications and builds a docking layouter anchored to a tree row. Every event subscription is
 * made through the lifetime, so the handlers are detached when it ends. Each handler first reports
 * a generic action and then a specific one. Focus and selection changes become selection changes.
 * Horizontal and vertical scrolling become scroll. Losing focus becomes deactivation.
 */
using System;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Interop.WinApi;
using JetBrains.UI;
using JetBrains.Application.UI.PopupLayout;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  public class TreeControlPopupWindowContext : PopupWindowContext
  {
    private readonly TreeList myTreeControl;
    private readonly TreeListNode myTreeListNode;
    private readonly IWindowsHookManager myWindowsHookManager;

    /// <summary>
    /// Chains to the other constructor first, so the event subscriptions are in place before the
    /// fixed node is stored.
    /// </summary>
    public TreeControlPopupWindowContext(Lifetime lifetime, TreeList treeControl, TreeListNode treeListNode,
      IActionManager actionManager, IWindowsHookManager windowsHookManager) : this(lifetime, treeControl, actionManager, windowsHookManager)
    {
      myTreeListNode = treeListNode;
    }

    public TreeControlPopupWindowContext(Lifetime lifetime, TreeList treeControl,
      IActionManager actionManager, IWindowsHookManager windowsHookManager)
      : base(lifetime, actionManager)
    {
      myTreeControl = treeControl;
      myWindowsHookManager = windowsHookManager;
      myLifetime.AddBracket(() => myTreeControl.LostFocus += Tree_OnLostFocus,
        () => myTreeControl.LostFocus -= Tree_OnLostFocus);
      myLifetime.AddBracket(() => myTreeControl.TopVisibleNodeIndexChanged += Tree_OnTopVisibleNodeIndexChanged,
        () => myTreeControl.TopVisibleNodeIndexChanged -= Tree_OnTopVisibleNodeIndexChanged);

      myLifetime.AddBracket(() => myTreeControl.LeftCoordChanged += Tree_OnLeftCoordChanged,
        () => myTreeControl.LeftCoordChanged -= Tree_OnLeftCoordChanged);

      myLifetime.AddBracket(() => myTreeControl.FocusedNodeChanged += Tree_OnFocusedNodeChanged,
        () => myTreeControl.FocusedNodeChanged -= Tree_OnFocusedNodeChanged);

      myLifetime.AddBracket(() => myTreeControl.SelectionChanged += Tree_OnSelectionChanged,
        () => myTreeControl.SelectionChanged -= Tree_OnSelectionChanged);
    }

    private void Tree_OnFocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
    {
      FireAnyOtherAction();
      FireSelectionChanged();
    }

    private void Tree_OnLeftCoordChanged(object sender, EventArgs e)
    {
      FireAnyOtherAction();
      FireScroll();
    }

    private void Tree_OnLostFocus(object sender, EventArgs e)
    {
      FireAnyOtherAction();
      FireDeactivated();
    }

    private void Tree_OnSelectionChanged(object sender, EventArgs e)
    {
      FireAnyOtherAction();
      FireSelectionChanged();
    }

    private void Tree_OnTopVisibleNodeIndexChanged(object sender, EventArgs e)
    {
      FireAnyOtherAction();
      FireScroll();
    }

    public override IPopupLayouter CreateLayouter(Lifetime lifetime)
    {
      if (myTreeListNode == null)
      {
        // Without a fixed node, the popup anchors to the focused row, or to the first row if none
        // is focused. An empty tree falls back to the whole control window.
        var treeListNode = myTreeControl.FocusedNode ?? myTreeControl.Nodes.FirstNode;
        AnchoringRect rect;
        if (treeListNode != null)
          rect = TreeControlNodeAnchoringRect.CreateFromNodeStatic(lifetime, myTreeControl, treeListNode)
            .ClientToScreen(lifetime, myWindowsHookManager);
        else
          rect = new WindowAnchoringRect(lifetime, myTreeControl, myWindowsHookManager);

        return new DockingLayouter(lifetime, rect,
          TreeControlNodeAnchoringRect.DefaultAnchoringDispositions);
      }
      // A fixed node always anchors to that node's row, whatever is focused. The rectangle is
      // converted to screen coordinates under the layouter's lifetime.
      return new DockingLayouter(lifetime,
        TreeControlNodeAnchoringRect.CreateFromNodeStatic(lifetime, myTreeControl, myTreeListNode)
          .ClientToScreen(lifetime, myWindowsHookManager),
        TreeControlNodeAnchoringRect.DefaultAnchoringDispositions);
    }
  }
}
