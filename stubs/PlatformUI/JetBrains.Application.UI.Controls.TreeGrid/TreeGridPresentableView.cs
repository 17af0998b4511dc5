// Stand-in for the platform's tree grid of a model's nodes, presented by its presenter, whose nodes may be checked (the
// host draws the grid): the checked state of each node, told when it changes.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;

namespace JetBrains.Application.UI.Controls.TreeGrid
{
  public class TreeGridPresentableView : UserControl
  {
    private readonly Dictionary<TreeModelNode, bool?> myCheckedStates = new Dictionary<TreeModelNode, bool?>();

    public TreeGridPresentableView(Lifetime lifetime, ReentrancyGuardedActionInvocator invocator, TreeModelBrowserDescriptorBase descriptor,
      IUIApplication environment, IActionManager actionManager, IWindowsHookManager windowsHookManager)
    {
    }

    /// <summary>A grid that its controller tunes.</summary>
    public TreeGridPresentableView(Lifetime lifetime, ReentrancyGuardedActionInvocator invocator,
      JetBrains.Application.UI.Controls.TreeView.TreeViewController controller, IUIApplication environment, IActionManager actionManager,
      IWindowsHookManager windowsHookManager)
    {
      Controller = controller;
    }

    public JetBrains.Application.UI.Controls.TreeView.TreeViewController Controller { get; }

    /// <summary>Whether the grid keeps its expanded and selected nodes when its model is shown again.</summary>
    public bool PreserveState { get; set; } = true;

    /// <summary>The node the user has selected (null for none).</summary>
    public TreeModelNode SelectedNode { get; set; }

    public StructuredPresenter<TreeModelNode, IPresentableItem> Presenter { get; set; }

    public TreeModel Model { get; set; }

    public bool IsCheckable { get; set; }

    /// <summary>The grid's columns after the first, the tree's.</summary>
    public System.Collections.ObjectModel.ObservableCollection<JetBrains.UI.Controls.TreeGrid.TreeGridColumnDefinition> ColumnsDefinitions { get; } =
      new System.Collections.ObjectModel.ObservableCollection<JetBrains.UI.Controls.TreeGrid.TreeGridColumnDefinition>();

    /// <summary>Runs the grid's actions on its thread.</summary>
    public IActionInvocator ActionInvocator => new JetBrains.UI.Controls.TreeGrid.DefaultActionInvocator(Dispatcher);

    public bool? DefaultCheckedState { get; set; }

    public event EventHandler CheckedStateChanged;

    /// <summary>Fires with the node whose checked state changed, and its states before and now.</summary>
    public event NodeCheckedStateChangedEventHandler NodeCheckedStateChanged;

    public bool? GetCheckedState(TreeModelNode node) => myCheckedStates.TryGetValue(node, out var state) ? state : DefaultCheckedState;

    public void SetCheckedState(TreeModelNode node, bool? state)
    {
      var previous = GetCheckedState(node);
      if (previous == state)
        return;
      myCheckedStates[node] = state;
      CheckedStateChanged?.Invoke(this, EventArgs.Empty);
      NodeCheckedStateChanged?.Invoke(this, new NodeCheckedStateChangedEventArgs(node, previous, state));
    }
  }
}
