// Stand-in for the platform's panel of a tree browser's descriptor as a tree grid (the host draws the grid; the panel
// holds what it shows): the grid, the node that has the focus, and the nodes expanded (the actions that the descriptor
// runs on its panel).
using System.Windows.Controls;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;

namespace JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser
{
  public class TreeGridBrowserPanel : UserControl, ITreePanelActions
  {
    public TreeGridBrowserPanel(Lifetime lifetime, TreeModelBrowserDescriptorBase descriptor, IUIApplication environment,
      IActionBarManager actionBarManager, ResultListManager resultListManager, IWindowsHookManager windowsHookManager,
      IActionsAvailabilityService actionsAvailabilityService)
    {
      Descriptor = descriptor;
      Lifetime = lifetime;
      myTreeGridPresentableView = new JetBrains.Application.UI.Controls.TreeGrid.TreeGridPresentableView(lifetime, null, descriptor, environment, null,
        windowsHookManager);
      Content = myTreeGridPresentableView;
      myTreeGridPresentableView.NodeCheckedStateChanged += (sender, args) => CheckedStateChanged?.Invoke(this, args);
    }

    public TreeModelBrowserDescriptorBase Descriptor { get; }

    /// <summary>The descriptor that controls the panel (its descriptor).</summary>
    public TreeModelBrowserDescriptorBase Controller => Descriptor;

    public Lifetime Lifetime { get; }

    /// <summary>Whether the nodes show check boxes, and the state of a node not checked yet.</summary>
    public bool IsCheckable { get; set; }

    public bool DefaultCheckedState { get; set; }

    /// <summary>Raised when a node of the grid is checked or unchecked (by the user, or by the panel's code).</summary>
    public event System.EventHandler<NodeCheckedStateChangedEventArgs> CheckedStateChanged;

    /// <summary>Navigation to a node's item is the host's (the IDE's editors); the stand-in navigates nowhere.</summary>
    protected virtual bool Navigate(JetBrains.Application.UI.TreeModels.TreeModelNode node, bool transferFocus,
      JetBrains.IDE.TabOptions options = JetBrains.IDE.TabOptions.Default) => false;

    /// <summary>The nodes shown expanded.</summary>
    public System.Collections.Generic.ISet<JetBrains.Application.UI.TreeModels.TreeModelNode> ExpandedNodes { get; } =
      new System.Collections.Generic.HashSet<JetBrains.Application.UI.TreeModels.TreeModelNode>();

    /// <summary>Expands each node of the model that has children.</summary>
    public void ExpandAll()
    {
      foreach (var node in Model?.GetDescendants() ?? System.Linq.Enumerable.Empty<JetBrains.Application.UI.TreeModels.TreeModelNode>())
        if (System.Linq.Enumerable.Any(((JetBrains.Application.UI.TreeModels.New.ITreeModelNode) node).Children))
          ExpandedNodes.Add(node);
    }

    /// <summary>The grid that shows the descriptor's model.</summary>
    protected readonly JetBrains.Application.UI.Controls.TreeGrid.TreeGridPresentableView myTreeGridPresentableView;

    /// <summary>The grid that shows the descriptor's model, as a panel that holds this one reaches it.</summary>
    public JetBrains.Application.UI.Controls.TreeGrid.TreeGridPresentableView PresentableView => myTreeGridPresentableView;

    /// <summary>The model that the grid shows: the grid's, else the descriptor's.</summary>
    public JetBrains.Application.UI.TreeModels.TreeModel Model => myTreeGridPresentableView.Model ?? Descriptor.Model;

    /// <summary>Whether the node's check box is checked (null: partly).</summary>
    protected bool? GetCheckedState(JetBrains.Application.UI.TreeModels.TreeModelNode node) => myTreeGridPresentableView.GetCheckedState(node);

    protected void SetCheckedState(JetBrains.Application.UI.TreeModels.TreeModelNode node, bool? state) =>
      myTreeGridPresentableView.SetCheckedState(node, state);

    /// <summary>The node that has the focus (null for none).</summary>
    public JetBrains.Application.UI.TreeModels.TreeModelNode SelectedNode => myTreeGridPresentableView.SelectedNode;

    /// <summary>Fires when another node takes the focus.</summary>
    public event System.EventHandler FocusedNodeChanged;

    /// <summary>Gives the node of the model the focus (and the keyboard's, if asked).</summary>
    public void FocusOn(JetBrains.TreeModels.TreeModelNode node, bool focusKeyboard) =>
      FocusOn(node as JetBrains.Application.UI.TreeModels.TreeModelNode, focusKeyboard);

    /// <summary>Gives the node the focus (and the keyboard's, if asked).</summary>
    public void FocusOn(JetBrains.Application.UI.TreeModels.TreeModelNode node, bool focusKeyboard)
    {
      if (ReferenceEquals(myTreeGridPresentableView.SelectedNode, node))
        return;
      myTreeGridPresentableView.SelectedNode = node;
      FocusedNodeChanged?.Invoke(this, System.EventArgs.Empty);
    }
  }
}
