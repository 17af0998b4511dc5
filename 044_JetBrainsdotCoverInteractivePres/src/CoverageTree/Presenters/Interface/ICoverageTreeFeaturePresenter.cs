using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.TreeModels;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface
{
  /// <summary>
  /// The coverage tree of a snapshot: its model, its columns, the nodes the user works on, the quick search over it, and
  /// the callbacks through which its view selects, focuses, saves and restores.
  /// </summary>
  public interface ICoverageTreeFeaturePresenter : IDataRulesProvidingFeaturePresenter
  {
    TreeModel TreeModel { get; }

    ICoverageTreeColumnPresenter SymbolColumnPresenter { get; }

    IEnumerable<ICoverageTreeDetailsColumnPresenter> DetailsColumnPresenters { get; }

    string ContextMenuActionGroupName { get; }

    /// <summary>The nodes selected in the view.</summary>
    CoverageNodeId[] ActiveNodeIds { get; set; }

    Action<IReadOnlyList<CoverageNodeId>> SelectCoverageNode { set; }

    Action SetFocus { set; }

    Func<IEnumerable<StatefulNodeDescriptor>> ObtainStatefulNodes { set; }

    Action<IEnumerable<StatefulNodeDescriptor>> RestoreStatefulNodes { set; }

    Func<IEnumerable<ColumnState>> ObtainColumnsState { set; }

    Action<IEnumerable<ColumnState>> RestoreColumnsState { set; }

    /// <summary>True when the search has its results, after which the nodes can be asked whether they match.</summary>
    Task<bool> PrepareQuickSearch(string quickSearchFilter);

    bool NodeMatchesQuickSearch(TreeModelNode modelNode);

    bool NodeHasQuickSearchMatchingChildren(TreeModelNode modelNode);

    IEnumerable<HighlightedRange> GetQuickSearchHighlightings(TreeModelNode modelNode, string visibleText);

    Task<bool> TryLocateActiveNodeInCodeAsync(PopupWindowContextSource windowContext);
  }
}
