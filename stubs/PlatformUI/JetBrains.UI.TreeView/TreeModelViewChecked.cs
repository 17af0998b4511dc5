// Stand-in for the platform's older view of a tree model whose nodes have check boxes (a host control, not rebuilt): the
// check state of each model node (unchecked until set; a node with children follows theirs), told when it changes; the
// presenter of the model's nodes.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.Tooltips;
using TreeModel = JetBrains.Application.UI.TreeModels.TreeModel;
using TreeModelNode = JetBrains.Application.UI.TreeModels.TreeModelNode;

namespace JetBrains.UI.TreeView
{
  public class TreeModelViewChecked : TreeModelPresentableView
  {
    private readonly Dictionary<TreeModelNode, CheckState> myStates = new Dictionary<TreeModelNode, CheckState>();

    public TreeModelViewChecked(TreeModel model, ITreeViewController controller, IUIApplication environment,
      ITooltipManager tooltipManager, IWindowsHookManager windowsHookManager, IActionManager actionManager)
      : base(model, controller, environment, tooltipManager, windowsHookManager, actionManager)
    {
    }

    /// <summary>The presenter of the model's nodes.</summary>
    public new StructuredPresenter<TreeModelNode, IPresentableItem> Presenter { get; set; }

    public event EventHandler<NodeStateChangedEventArgs> NodeStateChanged;

    /// <summary>A node's state; that of a node with children follows theirs (checked when all are, unchecked when none
    /// is, else indeterminate).</summary>
    public CheckState GetNodeState(TreeModelNode modelNode)
    {
      if (modelNode.Children.Count == 0)
        return myStates.TryGetValue(modelNode, out var state) ? state : CheckState.Unchecked;
      var states = new HashSet<CheckState>();
      foreach (var child in modelNode.Children)
        states.Add(GetNodeState(child));
      return states.Count == 1 ? System.Linq.Enumerable.Single(states) : CheckState.Indeterminate;
    }

    /// <summary>Sets the node's state (as the user checks it; a node with children sets theirs), told when it changes.</summary>
    public void SetNodeState(TreeModelNode modelNode, CheckState state)
    {
      if (GetNodeState(modelNode) == state)
        return;
      if (modelNode.Children.Count == 0)
        myStates[modelNode] = state;
      else
        foreach (var child in modelNode.Children)
          SetNodeState(child, state);
      NodeStateChanged?.Invoke(this, new NodeStateChangedEventArgs(modelNode, state));
    }
  }
}
