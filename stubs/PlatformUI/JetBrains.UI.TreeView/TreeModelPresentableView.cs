// Stand-in for the platform's older view of a tree model that presents its nodes (a host control, not rebuilt): a tree
// list of view nodes, one for each node of the model (its roots, and each node's children under it), made again when the
// model is set; a node's presentation is what the presenter makes of its model node. The focused node, the nodes walked
// forward or backward from one, a node's place and the node at a place (rows one under another); navigation (Enter,
// double click) and context menu requests are told. It draws nothing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.Tooltips;
using JetBrains.Application.UI.TreeModels.New;
using TreeModel = JetBrains.Application.UI.TreeModels.TreeModel;
using TreeModelNode = JetBrains.TreeModels.TreeModelNode;

namespace JetBrains.UI.TreeView
{
  public class TreeModelPresentableView : TreeModelView
  {
    private TreeModel myModel;
    private TreeModelNode myNodeToMake;

    public TreeModelPresentableView(TreeModel model, ITreeViewController controller, IUIApplication environment,
      ITooltipManager tooltipManager, IWindowsHookManager windowsHookManager, IActionManager actionManager)
    {
      Controller = controller;
      Environment = environment;
      Model = model;
    }

    public IUIApplication Environment { get; }

    public StructuredPresenter<TreeModelNode, IPresentableItem> Presenter { get; set; }

    /// <summary>The presenters of the nodes whose values are of a type, kept for drawing them.</summary>
    public IDictionary<Type, object> CustomPresenters { get; } = new Dictionary<Type, object>();

    public int MinimumRowHeight { get; set; }

    public BorderStyles BorderStyle { get; set; }

    /// <summary>The column of the model nodes' presentations.</summary>
    public TreeModelViewColumn ModelColumn { get; } = new TreeModelViewColumn();

    public event EventHandler<TreeModelViewNavigateEventArgs> Navigate;

    public event EventHandler<ContextMenuEventArgs> ContextMenuRequested;

    public TreeModel Model
    {
      get => myModel;
      set
      {
        myModel = value;
        BeginUpdate();
        ClearNodes();
        foreach (var root in value?.Roots ?? Enumerable.Empty<TreeModelNode>())
          Make(root, null);
        EndUpdate();
      }
    }

    private void Make(TreeModelNode modelNode, TreeListNode parent)
    {
      myNodeToMake = modelNode;
      var viewNode = (TreeModelViewNode) AppendNode(null, parent);
      foreach (var child in ((ITreeModelNode) modelNode).Children.OfType<TreeModelNode>())
        Make(child, viewNode);
    }

    protected override TreeListNode CreateNode(int nodeId, TreeListNodes owner) => new TreeModelViewNode(nodeId, owner, myNodeToMake);

    public new TreeModelViewNode FocusedNode
    {
      get => (TreeModelViewNode) base.FocusedNode;
      set => base.FocusedNode = value;
    }

    public TreeModelViewNode FirstNode => (TreeModelViewNode) Nodes.FirstNode;

    /// <summary>The model node's presentation.</summary>
    public IPresentableItem Present(TreeModelNode modelNode)
    {
      var item = new PresentableItem();
      Presenter?.UpdateItem(modelNode, item, PresentationState.Normal);
      return item;
    }

    public void UpdateAllNodesPresentation() => LayoutChanged();

    /// <summary>The view's nodes, each before its children.</summary>
    private List<TreeModelViewNode> AllNodes()
    {
      var nodes = new List<TreeModelViewNode>();
      void Add(TreeListNodes list)
      {
        foreach (TreeModelViewNode node in list)
        {
          nodes.Add(node);
          Add(node.Nodes);
        }
      }
      Add(Nodes);
      return nodes;
    }

    /// <summary>The accepted nodes from the node on (the node too), each before its children.</summary>
    public IEnumerable<TreeModelViewNode> IterateForward(Func<TreeModelViewNode, bool> accept, TreeModelViewNode start)
    {
      var nodes = AllNodes();
      return nodes.Skip(Math.Max(0, nodes.IndexOf(start))).Where(accept);
    }

    /// <summary>The accepted nodes from the node back (the node too), each after its children.</summary>
    public IEnumerable<TreeModelViewNode> IterateBackwards(Func<TreeModelViewNode, bool> accept, TreeModelViewNode start)
    {
      var nodes = AllNodes();
      var index = nodes.IndexOf(start);
      return nodes.Take(index < 0 ? nodes.Count : index + 1).Reverse().Where(accept);
    }

    /// <summary>The node's row in the view; null for a node not shown.</summary>
    public Rectangle? GetNodeBounds(TreeModelViewNode node) => ViewInfo.RowsInfo[node]?.DataBounds;

    /// <summary>The node shown at the point of the view; null for none.</summary>
    public TreeModelViewNode PointToNode(Point point) =>
      AllNodes().FirstOrDefault(node => GetNodeBounds(node) is Rectangle bounds && point.Y >= bounds.Top && point.Y < bounds.Bottom);

    /// <summary>The popups' context of the view.</summary>
    public PopupWindowContextSource GetWindowContext() => new PopupWindowContextSource(lifetime => new PopupWindowContext(lifetime));

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      if (e.KeyCode == Keys.Enter && FocusedNode != null)
        OnNavigate(FocusedNode, true);
      else if (e.KeyCode == Keys.Apps || e.KeyCode == Keys.F10 && e.Shift)
        ContextMenuRequested?.Invoke(this, new ContextMenuEventArgs(false, Point.Empty));
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
      var node = PointToNode(e.Location);
      if (node != null)
        OnNavigate(node, false);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (e.Button == MouseButtons.Right)
        ContextMenuRequested?.Invoke(this, new ContextMenuEventArgs(true, e.Location));
    }

    private void OnNavigate(TreeModelViewNode node, bool transferFocus) =>
      Navigate?.Invoke(this, new TreeModelViewNavigateEventArgs(node, transferFocus));
  }
}
