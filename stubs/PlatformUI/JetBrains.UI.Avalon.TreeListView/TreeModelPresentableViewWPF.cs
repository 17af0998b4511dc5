// Stand-in for the platform's older WPF view of a tree model that presents its nodes (a host control, not rebuilt; WPF
// is compiled, not run): the model's nodes (each before its children), presented by the presenter; the node selected,
// the nodes expanded; the data rules of the nodes selected; the node selected activated (double click, Enter) and context
// menu requests (at the mouse) told. It draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JetBrains.Application.DataContext;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.IDE.TreeBrowser;
using JetBrains.UI.TreeView;
using TreeModel = JetBrains.Application.UI.TreeModels.TreeModel;
using TreeModelNode = JetBrains.TreeModels.TreeModelNode;

namespace JetBrains.UI.Avalon.TreeListView
{
  public class TreeModelPresentableViewWPF : Control
  {
    private TreeModel myModel;
    private TreeModelNode mySelectedModel;

    public TreeModelPresentableViewWPF(TreeModel model, ITreeViewController controller, IUIApplication environment,
      IActionManager actionManager, IWindowsHookManager windowsHookManager)
    {
      Controller = controller;
      Model = model;
    }

    public ITreeViewController Controller { get; }

    public StructuredPresenter<TreeModelNode, IPresentableItem> Presenter { get; set; }

    /// <summary>The presenters of the nodes whose values are of a type, kept for drawing them.</summary>
    public IDictionary<Type, object> CustomPresenters { get; } = new Dictionary<Type, object>();

    public event EventHandler FocusedNodeChanged;

    public event EventHandler<ItemActivatedArgs> Navigate;

    public event Action<TreeModelPresentableViewWPF, ContextMenuRequestArgs> ContextMenuRequested;

    /// <summary>The model's nodes, each before its children.</summary>
    public IList<TreeModelNode> Nodes { get; } = new List<TreeModelNode>();

    /// <summary>The nodes shown expanded.</summary>
    public ISet<TreeModelNode> ExpandedNodes { get; } = new HashSet<TreeModelNode>();

    public TreeModel Model
    {
      get => myModel;
      set
      {
        myModel = value;
        Nodes.Clear();
        ExpandedNodes.Clear();
        void Add(TreeModelNode node)
        {
          Nodes.Add(node);
          foreach (var child in ((ITreeModelNode) node).Children.OfType<TreeModelNode>())
            Add(child);
        }
        foreach (var root in value?.Roots ?? Enumerable.Empty<TreeModelNode>())
          Add(root);
        SelectedModel = null;
      }
    }

    /// <summary>The node selected; null for none.</summary>
    public TreeModelNode SelectedModel
    {
      get => mySelectedModel;
      private set
      {
        if (mySelectedModel == value)
          return;
        mySelectedModel = value;
        FocusedNodeChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    /// <summary>The popups' context of the view.</summary>
    public PopupWindowContextSource WindowContextSource => new PopupWindowContextSource(lifetime => new PopupWindowContext(lifetime));

    /// <summary>The node's presentation.</summary>
    public IPresentableItem Present(TreeModelNode modelNode)
    {
      var item = new PresentableItem();
      Presenter?.UpdateItem(modelNode, item, JetBrains.Application.UI.Controls.TreeView.PresentationState.Normal);
      return item;
    }

    public void UpdateAllNodesPresentation() => InvalidateVisual();

    public void ExpandAll()
    {
      foreach (var node in Nodes.Where(node => ((ITreeModelNode) node).Children.Any()))
        ExpandedNodes.Add(node);
    }

    public void CollapseAll() => ExpandedNodes.Clear();

    /// <summary>Selects the node, its ancestors expanded to show it; a node not in the view is not selected.</summary>
    public void FocusOn(TreeModelNode node)
    {
      if (node == null || !Nodes.Contains(node))
        return;
      for (var parent = ((ITreeModelNode) node).Parent as TreeModelNode; parent != null; parent = ((ITreeModelNode) parent).Parent as TreeModelNode)
        ExpandedNodes.Add(parent);
      SelectedModel = node;
    }

    /// <summary>The rules, with those of the view: the model nodes selected.</summary>
    public IEnumerable<IDataRule> AddDataRules(IList<IDataRule> rules) =>
      rules.AddRule("TreeModelPresentableViewWPF", TreeModelBrowser.TREE_MODEL_NODES,
        context => SelectedModel == null ? null : (IList<TreeModelNode>) new[] { SelectedModel });

    protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
    {
      base.OnMouseDoubleClick(e);
      OnActivated(Keyboard.Modifiers);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      if (e.Key == Key.Enter)
        OnActivated(Keyboard.Modifiers);
    }

    protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
    {
      base.OnMouseRightButtonUp(e);
      ContextMenuRequested?.Invoke(this, new ContextMenuRequestArgs(e.GetPosition(this)));
    }

    private void OnActivated(ModifierKeys modifierKeys)
    {
      if (SelectedModel != null)
        Navigate?.Invoke(this, new ItemActivatedArgs(SelectedModel, modifierKeys));
    }
  }
}
