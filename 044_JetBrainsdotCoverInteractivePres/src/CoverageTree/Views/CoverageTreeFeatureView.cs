/*
 * Hosts the coverage tree control for a snapshot and connects it to the feature presenter. The
 * constructor builds the CoverageTreeView and passes the presenter delegates for selecting nodes,
 * focusing, and capturing column and node state. Initialize later attaches the presenter's tree
 * model and the two restore callbacks. Saved node state identifies each node by a root-first path
 * of Kind/Text/Annotation strings, so it can be matched against a freshly built tree. Tree access
 * goes through ExecuteGuarded, which runs inline when a reentrancy-guarded action is already
 * executing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Controls.TreeGrid;
using JetBrains.Application.UI.Tooltips;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Common.Util.ViewModel.Sorting;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Views.Interface;
using JetBrains.Lifetimes;
using JetBrains.TextControl;
using JetBrains.UI.Controls.TreeGrid;
using JetBrains.Util;
using JetBrains.Util.Interop;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface;
using JetBrains.dotCover.Shared.Logging;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Views
{
  [SnapshotPresentationComponent]
  internal class CoverageTreeFeatureView : IMainControlContributingFeatureView, IInitializableFeatureView
  {
    private readonly ICoverageTreeFeaturePresenter myPresenter;
    private readonly CoverageTreeView myTreeView;
    private readonly IUIApplication myEnvironment;
    private readonly ILogger myLogger;

    public CoverageTreeFeatureView(
      Lifetime lifetime,
      [NotNull] ILogger logger,
      [NotNull] ICoverageTreeFeaturePresenter presenter,
      [NotNull] IEnumerable<ICoverageTreeCellTemplateFactory> coverageTreeCellTemplateFactories,
      [NotNull] IUIApplication environment,
      [NotNull] ITooltipManager toolTipManager,
      [NotNull] IWindowsHookManager windowsHookManager,
      [NotNull] IActionBarManager actionBarManager,
      [NotNull] IActionManager actionManager,
      [NotNull] IColorThemeManager colorThemeManager)
    {
      if (coverageTreeCellTemplateFactories == null) throw new ArgumentNullException(nameof(coverageTreeCellTemplateFactories));
      if (toolTipManager == null) throw new ArgumentNullException(nameof(toolTipManager));
      if (windowsHookManager == null) throw new ArgumentNullException(nameof(windowsHookManager));
      if (actionBarManager == null) throw new ArgumentNullException(nameof(actionBarManager));
      if (actionManager == null) throw new ArgumentNullException(nameof(actionManager));
      if (colorThemeManager == null) throw new ArgumentNullException(nameof(colorThemeManager));

      // Logger, presenter and environment are checked while they are stored. The other
      // dependencies are checked above because they are only passed on to the tree view.
      myLogger              = logger  ?? throw new ArgumentNullException(nameof(logger));
      myPresenter           = presenter ?? throw new ArgumentNullException(nameof(presenter));
      myEnvironment         = environment ?? throw new ArgumentNullException(nameof(environment));

      CoverageTreeView treeView = null;
      // The tree view is created inside the guard and copied out through the local, since the
      // lambda cannot assign the readonly field.
      ExecuteGuarded("CoverageTreeFeatureView.CreateTreeView", () =>
        treeView = new CoverageTreeView(
          lifetime,
          new DefaultActionInvocator(Dispatcher.CurrentDispatcher),
          presenter,
          coverageTreeCellTemplateFactories,
          colorThemeManager,
          environment,
          actionManager, actionBarManager,
          windowsHookManager));
      myTreeView = treeView;

      // The selection handler is attached now and detached when the lifetime ends, so it cannot
      // outlive the view.
      lifetime.Bracket(
        () => myTreeView.SelectedNodesChanged += OnSelectedNodesChanged,
        () => myTreeView.SelectedNodesChanged -= OnSelectedNodesChanged);
      myTreeView.TryNavigateAsync.Advise(lifetime, args => args.Out = TryNavigateAsync(args.In));
      myPresenter.SelectCoverageNode = SelectCoverageNode;
      myPresenter.SetFocus = SetFocus;

      // The presenter pulls column and node state through these delegates. The matching restore
      // delegates are handed over in Initialize.
      myPresenter.ObtainStatefulNodes = ObtainStatefulNodes;
      myPresenter.ObtainColumnsState = ObtainColumnsState;
    }

    /// <summary>
    /// Pushes the ids of the currently selected data nodes to the presenter. Nodes whose DataValue
    /// is not CoverageTreeModelNodeData are skipped.
    /// </summary>
    void OnSelectedNodesChanged(object sender, EventArgs e)
    {
      ExecuteGuarded(
        "CoverageTreeFeatureView.OnSelectedNodesChanged",
        () => myPresenter.ActiveNodeIds =
                myTreeView.GetSelectedNodes(true).Select(node => node.DataValue).
                  OfType<CoverageTreeModelNodeData>().
                  Select(data => data.Id).ToArray());
    }

    /// <summary>
    /// The path runs from the target node up to its root, and the walk starts at the last element.
    /// With three ids, a root is matched with nodePath[2], its child with nodePath[1], and that
    /// child's child with nodePath[0], which is then selected. Any unmatched id ends the walk
    /// without changing the selection.
    /// </summary>
    void SelectCoverageNode(IReadOnlyList<CoverageNodeId> nodePath)
    {
      if (nodePath.Count == 0)
      {
        return;
      }

      ExecuteGuarded(
        "CoverageTreeFeatureView.SelectCoverageNode",
        () =>
      {
        var nodeIndex = nodePath.Count - 1;
        IEnumerable<TreeModelNode> nodeCollection = myTreeView.Model.RootsUnsorted;
        TreeModelNode node;
        do
        {
          node = nodeCollection.FirstOrDefault(n => ((CoverageTreeModelNodeData)n.DataValue).Id==nodePath[nodeIndex]);

          if (node == null)
          {
            return;
          }
          // Children are taken only while more ids remain, so the final node stays the selected
          // target.
          if (nodeIndex > 0)
          {
            nodeCollection = node.Children;
          }
        } while (nodeIndex-- > 0);

        myTreeView.Select(node);
        myTreeView.Focus(node, true, true);
      });
    }

    void SetFocus()
    {
      myTreeView.Focus();
    }

    /// <summary>
    /// The presenter locates the node through its active node ids, so they are set to this single
    /// id first. A faulted task is logged by a continuation, and the original task is still
    /// returned to the caller.
    /// </summary>
    Task<bool> TryNavigateAsync(CoverageNodeId nodeId)
    {
      myPresenter.ActiveNodeIds = new[] { nodeId };
      var activeNodeInCodeLocating = myPresenter.TryLocateActiveNodeInCodeAsync(myTreeView.CreateWindowContextSource());

      activeNodeInCodeLocating.ContinueWith(t => myLogger.LogAggregatedException(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
      return activeNodeInCodeLocating;
    }

    /// <summary>
    /// Produces one entry per column definition. It captures name, width and sort order, and gives
    /// None to every column except the current sort column.
    /// </summary>
    private IEnumerable<ColumnState> ObtainColumnsState()
    {
      var result = new List<ColumnState>(myTreeView.ColumnsDefinitions.Count);
      ExecuteGuarded("CoverageTreeFeatureView.ObtainColumnsState",
        () =>
        {
          for (int i = 0; i < myTreeView.ColumnsDefinitions.Count; i++)
          {
            var state = new ColumnState();
            var columnDefinition = myTreeView.ColumnsDefinitions[i];

            state.ColumnName = columnDefinition.Name;
            // The primary column's width is not captured, so its state keeps the default width.
            if (!myTreeView.PrimaryColumnDefinition.Equals(columnDefinition))
            {
              state.Width = columnDefinition.Width.Value;
            }
            state.SortOrder = myTreeView.SortColumn.Equals(columnDefinition)
                               ? myTreeView.SortDirection == System.ComponentModel.ListSortDirection.Ascending
                                 ? SortOrder.Ascending
                                 : SortOrder.Descending
                               : SortOrder.None;
            result.Add(state);
          }
        });

      return result;
    }

    /// <summary>
    /// Columns are matched by name, and states for unknown names are ignored. If several states
    /// carry a sort order, the last one processed decides the sort column and direction.
    /// </summary>
    private void RestoreColumnsState([CanBeNull] IEnumerable<ColumnState> states)
    {
      if (states == null)
        return;

      ExecuteGuarded(
        "CoverageTreeFeatureView.RestoreColumnsState",
        () =>
      {
        foreach (var stateCopy in states)
        {
          var columnDefinition = myTreeView.ColumnsDefinitions.FirstOrDefault(col => col.Name == stateCopy.ColumnName);

          if (columnDefinition != null)
          {
            if (!myTreeView.PrimaryColumnDefinition.Equals(columnDefinition))
            {
              columnDefinition.Width = new GridLength(stateCopy.Width);
            }

            if (stateCopy.SortOrder != SortOrder.None)
            {
              myTreeView.SortColumn = columnDefinition;
              myTreeView.SortDirection = stateCopy.SortOrder == SortOrder.Ascending
                                           ? System.ComponentModel.ListSortDirection.Ascending
                                           : System.ComponentModel.ListSortDirection.Descending;
            }
          }
        }
      });
    }

    /// <summary>
    /// Builds one path segment as "Kind/Text/Annotation" from the symbol column's cell. If the node
    /// has no coverage data or no symbol cell, it returns an empty string.
    /// </summary>
    private string GetNodePathItem(TreeModelNode node)
    {
      var treeNodeData = node.DataValue as CoverageTreeModelNodeData;
      if (treeNodeData == null)
        return string.Empty;

      var symbolCell = treeNodeData.CellsData[myPresenter.SymbolColumnPresenter.Name] as SymbolCellData;
      if (symbolCell == null)
        return string.Empty;

      return symbolCell.Kind + "/" + symbolCell.Text + "/" + symbolCell.Annotation;
    }

    /// <summary>
    /// Collects segments from the node up through its parents and then reverses them, so the path
    /// is root-first. For example, a method under a type under an assembly gives [assembly, type,
    /// method].
    /// </summary>
    private IEnumerable<string> GetPathToStatefulNode(TreeModelNode node)
    {
      var path = new List<string> {GetNodePathItem(node)};
      var parent = node.Parent;
      while (parent != null)
      {
        path.Add(GetNodePathItem(parent));
        parent = parent.Parent;
      }

      path.Reverse();

      return path;
    }

    /// <summary>
    /// Because this is an iterator, the guarded snapshot runs only when enumeration begins, not
    /// when the method is called. Only the deepest expanded nodes are recorded, because their paths
    /// already imply that their ancestors are expanded.
    /// </summary>
    private IEnumerable<StatefulNodeDescriptor> ObtainStatefulNodes()
    {
      IEnumerable<TreeModelNode> leafExpandedNodes = null;
      IList<TreeModelNode> selectedNodes = null;

      ExecuteGuarded(
        "CoverageTreeFeatureView.ObtainStatefulNodes",
        () =>
      {
        var expandedNodes = myTreeView.GetExpandedNodes().ToList();
        
        // A node is kept when none of its direct children are in the expanded set.
        leafExpandedNodes = expandedNodes
          .Where(node => !node.ChildrenUnsorted.Any(expandedNodes.Contains))
          .ToList();

        selectedNodes = myTreeView.GetSelectedNodes(true).ToList();
      });

      foreach (var leafNode in leafExpandedNodes)
      {
        var isDataCoverageNodeRowView = leafNode.DataValue is CoverageTreeModelNodeData;
        if (!isDataCoverageNodeRowView)
        {
          continue;
        }

        // A node that is both a leaf expansion and selected is removed from the selection list. It
        // is then reported once with both flags instead of twice.
        var selected = selectedNodes.Contains(leafNode);
        if (selected)
        {
          selectedNodes.Remove(leafNode);
        }

        yield return new StatefulNodeDescriptor(GetPathToStatefulNode(leafNode), true, selected);
      }

      // The selected nodes still remaining are not leaf expansions, so they are reported as
      // selected but not expanded.
      foreach (var selectedNode in selectedNodes)
      {
        yield return new StatefulNodeDescriptor(GetPathToStatefulNode(selectedNode), false, true);
      }
    }

    /// <summary>
    /// Descriptors with null or empty paths are dropped. Collapsing everything first ensures that
    /// only the saved expansions are visible afterwards. The restored selection is then focused and
    /// scrolled into view.
    /// </summary>
    private void RestoreStatefulNodes(
      [CanBeNull] IEnumerable<StatefulNodeDescriptor> statefulNodeDescriptors)
    {
      if (statefulNodeDescriptors == null)
      {
        return;
      }

      var validStatefulNodeDescriptors = 
        statefulNodeDescriptors.Where(descriptor => descriptor.Path != null && descriptor.Path.Any());
      
      ExecuteGuarded(
        "CoverageTreeFeatureView.RestoreStatefulNodes",
        () =>
      {
        myTreeView.CollapseAll();
        RestoreStatefulNodesImpl(myTreeView.Model.RootsUnsorted, validStatefulNodeDescriptors, 0);

        if (myTreeView.SelectedNode != null)
        {
          myTreeView.Focus(myTreeView.SelectedNode, false, true);
          myTreeView.BringIntoView(myTreeView.SelectedNode);
        }
      });
    }

    /// <summary>
    /// Matches descriptors against the nodes at one depth by comparing the path element at
    /// nodePathLevel. For a descriptor [A, B, C], the top-level call matches root A, the next level
    /// matches B among A's children, and the third matches C. Because C is the path's last element,
    /// C is selected if the descriptor is marked selected.
    /// </summary>
    private void RestoreStatefulNodesImpl(
      IEnumerable<TreeModelNode> nodes,
      IEnumerable<StatefulNodeDescriptor> statefulNodeDescriptors,
      int nodePathLevel)
    {
      // The list is materialized once because it is filtered again for every node in the loop.
      statefulNodeDescriptors = statefulNodeDescriptors.AsList();

      foreach (var node in nodes)
      {
        var nodePathItem = GetNodePathItem(node);

        var matchingDescriptors =
          statefulNodeDescriptors.Where(descriptor => descriptor.Path[nodePathLevel].Equals(nodePathItem)).ToList();
        if (matchingDescriptors.Any())
        {
          // A matching descriptor marked expanded expands this node, including when this node is
          // only an ancestor on the descriptor's path.
          if (matchingDescriptors.Any(descriptor => descriptor.Expanded))
          {
            myTreeView.Expand(node);
          }

          var descriptorsLeafNodes = matchingDescriptors.Where(descriptor => descriptor.Path.Count == nodePathLevel + 1).ToList();
          if (descriptorsLeafNodes.Any(descriptor => descriptor.Selected))
          {
            myTreeView.Select(node);
          }

          // Only descriptors that continue below this level are passed down. Every deeper call can
          // therefore index Path at the next level without going out of range.
          var nonLeafMatchingDescriptors = matchingDescriptors.Where(descriptor => descriptor.Path.Count > nodePathLevel+1).ToList();
          if (nonLeafMatchingDescriptors.Any())
          {
            RestoreStatefulNodesImpl(node.ChildrenUnsorted, nonLeafMatchingDescriptors, nodePathLevel + 1);
          }
        }
      }
    }

    /// <summary>
    /// Inside an already executing guarded action, the action runs directly. Otherwise it is handed
    /// to the reentrancy guard's Execute under the given name.
    /// </summary>
    private void ExecuteGuarded(string name, Action action)
    {
      if (myEnvironment.ShellLocks.ReentrancyGuard.IsExecuting)
      {
        action();
        return;
      }

      myEnvironment.ShellLocks.ReentrancyGuard.Execute(name, action);
    }

    #region IFeatureView Members

    public SnapshotViewMode ViewMode { get { return CoverageTreeViewMode.Value; } }

    #endregion

    #region IMainControlContributingFeatureView Members

    public bool Enabled { get { return true; } }
    public int MainControlContributingPriority { get { return 0; } }

    /// <summary>
    /// The tree view itself is the UI element contributed to the main snapshot control.
    /// </summary>
    public UIElement GetMainControlContribution()
    {
      return myTreeView;
    }

    public IEnumerable<IDataRule> GetMainControlContributionDataRules()
    {
      return myPresenter.GetDataRules();
    }

    #endregion

    #region IInitializableFeatureView Members

    /// <summary>
    /// Sets the tree model and registers the restore callbacks together, inside one guarded action.
    /// </summary>
    public void Initialize()
    {
      ExecuteGuarded(
        "CoverageTreeFeatureView.Initialize",
        () =>
      {
        myTreeView.Model = myPresenter.TreeModel;
        myPresenter.RestoreColumnsState = RestoreColumnsState;
        myPresenter.RestoreStatefulNodes =
          RestoreStatefulNodes;
      });
    }

    #endregion
  }
}
