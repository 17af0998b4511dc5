/*
 * Presents a snapshot's coverage tree. The tree model is built lazily, and refreshes are batched
 * through a 200 ms grouping event that fires when the tree structure or node details change. Quick
 * search asks the search service for matches and caches two things: the matched character indices
 * for each node, and the ids of nodes that have matches below them. The tree reads these caches to
 * filter nodes and to highlight runs of matched characters. View state is read and restored
 * through callbacks the view assigns; a restore that arrives before its callback exists is held
 * and replayed once the callback is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.Utils;
using JetBrains.Common.Util;
using JetBrains.DataFlow;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Core.CoverageTree.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface.ExtensionPoints;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Shared.Logging;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.dotCover.Workspace.Contract.CoverageTreeQuickSearch;
using JetBrains.Lifetimes;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.DataStructures;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters
{
  [SnapshotPresentationComponent]
  public class CoverageTreeFeaturePresenter : ICoverageTreeFeaturePresenter, IStatefulFeaturePresenter, IFeaturePresenter,
    IViewModeControllingFeaturePresenter, IActivationControllingFeaturePresenter, ICoverageTreeFocusManager
  {
    /// <summary>
    /// A truncated label ends with this character, which is not part of the node's symbol, so it is
    /// left out of the length that highlights may cover.
    /// </summary>
    private const char EllipsisChar = '…';
    private readonly ILogger myLogger;
    private readonly ICoverageTreeStructureProvider myCoverageTreeStructureProvider;
    private readonly ICoverageTreeQuickSearchService myCoverageTreeQuickSearchService;
    private readonly IEnumerable<ICoverageTreeModelNodeDetailsProvider> myAllDetailsProviders;
    private readonly ICoverageTreeNavigationService myCoverageTreeNavigationService;
    private readonly IEnumerable<IDataRule> myDataRules;
    private readonly ICoverageTreeColumnPresenter mySymbolColumnPresenter;
    private readonly IEnumerable<ICoverageTreeDetailsColumnPresenter> myDetailsColumnPresenters;
    /// <summary>
    /// Maps each matching node to the indices of the characters in its symbol that matched the
    /// filter; it is refilled only after a search runs to completion.
    /// </summary>
    private readonly IDictionary<CoverageNodeId, int[]> myQuickSearchMatchingSymbolIndices = new ChunkHashMap<CoverageNodeId, int[]>();
    /// <summary>
    /// Ids of nodes that have matching nodes below them, which lets ancestors of matches stay
    /// visible while a filter is active.
    /// </summary>
    private readonly ICollection<CoverageNodeId> myQuickSearchParentIds = new ChunkHashSet<CoverageNodeId>();
    /// <summary>
    /// Stays null until TreeModel is first read, so update requests fired before that do nothing.
    /// </summary>
    private CoverageTreeModel myTreeModel;
    /// <summary>
    /// Holds restored node state when TryRestoreState runs before the view has assigned
    /// RestoreStatefulNodes; it is cleared once replayed.
    /// </summary>
    private IEnumerable<StatefulNodeDescriptor> myPendingStatefulNodes;
    private IEnumerable<ColumnState> myPendingColumnStates;
    private readonly ISimpleSignal myActivationRequested;
    private readonly ISignal<SnapshotViewMode> myViewModeChanged;
    /// <summary>
    /// Null or empty means no search is active. The structure-changed handler resets it to null so
    /// the next PrepareQuickSearch cannot short-circuit.
    /// </summary>
    private string myQuickSearchFilter;
    private readonly GroupingEvent myTreeModelUpdateRequestedGroupingEvent;
    private Action<IEnumerable<StatefulNodeDescriptor>> myRestoreStatefulNodes;
    private Action<IEnumerable<ColumnState>> myRestoreColumnsState;

    public CoverageTreeFeaturePresenter(
      Lifetime lifetime,
      [NotNull] ILogger logger,
      [NotNull] IShellLocks shellLocks,
      [NotNull] ICoverageTreeStructureProvider coverageTreeStructureProvider,
      [NotNull] ICoverageTreeQuickSearchService coverageTreeQuickSearchService,
      [NotNull] IEnumerable<ICoverageTreeModelNodeDetailsProvider> allDetailsProviders,
      [NotNull] IEnumerable<ICoverageTreeDetailsColumnPresenter> detailsColumnPresenters,
      [NotNull] ICoverageNodesSelector coverageNodesSelector,
      [NotNull] ICoverageNodeIconProvider coverageNodeIconProvider,
      [NotNull] IWorkspaceSignalReceiver signalReceiver,
      [CanBeNull] ICoverageTreeNavigationService coverageTreeNavigationService = null)
    {
      if (shellLocks == null) throw new ArgumentNullException("shellLocks");
      if (detailsColumnPresenters == null) throw new ArgumentNullException("detailsColumnPresenters");
      if (coverageNodesSelector == null) throw new ArgumentNullException("coverageNodesSelector");
      if (coverageNodeIconProvider == null) throw new ArgumentNullException("coverageNodeIconProvider");
      if (signalReceiver == null) throw new ArgumentNullException("signalReceiver");
      myLogger = logger;
      if (coverageTreeStructureProvider == null) throw new ArgumentNullException("coverageTreeStructureProvider");
      myCoverageTreeStructureProvider = coverageTreeStructureProvider;
      if (coverageTreeQuickSearchService == null) throw new ArgumentNullException("coverageTreeQuickSearchService");
      myCoverageTreeQuickSearchService = coverageTreeQuickSearchService;
      if (allDetailsProviders == null) throw new ArgumentNullException("allDetailsProviders");
      myAllDetailsProviders = allDetailsProviders;
      myCoverageTreeNavigationService = coverageTreeNavigationService;
      // Bursts of update requests within 200 ms collapse into one Update call; the
      // null-conditional covers requests that arrive before the model is created.
      myTreeModelUpdateRequestedGroupingEvent = shellLocks.CreateGroupingEvent(lifetime, "CoverageTreeFeaturePresenter.TreeModelUpdate",
        TimeSpan.FromMilliseconds(200), () => myTreeModel?.Update());
      ActiveNodeIds = EmptyArray<CoverageNodeId>.Instance;
      mySymbolColumnPresenter = new SymbolColumnPresenter(coverageNodeIconProvider);
      // Only enabled presenters are kept, sorted by ascending Priority and copied to an array, so
      // the filter and sort run once.
      myDetailsColumnPresenters = detailsColumnPresenters.Where(presenter => presenter.Enabled).OrderBy(presenter => presenter.Priority).ToArray();
      myCoverageTreeStructureProvider.GetStructureChangedSignalId().Advise(lifetime, signalReceiver, OnCoverageTreeStructureChanged);
      foreach (var detailsProvider in allDetailsProviders)
        detailsProvider.DetailsChanged.Advise(lifetime, OnCoverageTreeDetailsChanged);
      coverageNodesSelector.SelectCoverageNodeRequested.Advise(lifetime, OnSelectCoverageNodeRequested);
      // The lambdas read ActiveNodeIds when the data is queried, so the value returned reflects
      // the current selection rather than the one set at construction.
      myDataRules = DataRules.AddRule("ActiveNodeIds", CoverageTreeDataConstants.ActiveNodeIdsConstant, ctx => ActiveNodeIds)
        .AddRule("FocusManager", CoverageTreeDataConstants.FocusManagerConstant, ctx => this);
      myActivationRequested = new SimpleSignal(lifetime, $"{nameof(CoverageTreeFeaturePresenter)}.{nameof(ActivationRequested)}");
      myViewModeChanged = new Signal<SnapshotViewMode>(lifetime, "CoverageTreeFeaturePresenter.SnapshotViewModeChanged");
    }

    [NotNull]
    public CoverageNodeId[] ActiveNodeIds { get; set; }

    public Action<IReadOnlyList<CoverageNodeId>> SelectCoverageNode { private get; set; }

    public Action SetFocus { private get; set; }

    public Type GetStateType()
    {
      return typeof(CoverageTreeFeaturePresenterState);
    }

    public IFeaturePresenterState GetState()
    {
      // If the view has not assigned its callbacks, empty lists are used, so the state
      // constructor's ToArray never receives null.
      var statefulNodes = ObtainStatefulNodes?.Invoke() ?? EmptyList<StatefulNodeDescriptor>.Instance;
      var columnStates = ObtainColumnsState?.Invoke() ?? EmptyList<ColumnState>.Instance;
      return new CoverageTreeFeaturePresenterState(statefulNodes, columnStates);
    }

    /// <summary>
    /// Returns false for any other state type. Otherwise each part is applied at once if its
    /// restore callback exists, or stashed until the callback is assigned.
    /// </summary>
    public bool TryRestoreState(IFeaturePresenterState state)
    {
      var coverageTreeFeaturePresenterState = state as CoverageTreeFeaturePresenterState;
      if (coverageTreeFeaturePresenterState == null) return false;
      if (RestoreStatefulNodes != null)
        RestoreStatefulNodes(coverageTreeFeaturePresenterState.StatefulNodes);
      else
        myPendingStatefulNodes = coverageTreeFeaturePresenterState.StatefulNodes;
      if (RestoreColumnsState != null)
        RestoreColumnsState(coverageTreeFeaturePresenterState.ColumnsState);
      else
        myPendingColumnStates = coverageTreeFeaturePresenterState.ColumnsState;
      return true;
    }

    public void InitializeSate()
    {
    }

    public int StateRestoringPriority
    {
      get { return 300; }
    }

    public IEnumerable<IDataRule> GetDataRules()
    {
      return myDataRules;
    }

    public Task<bool> PrepareQuickSearch(string quickSearchFilter)
    {
      // An unchanged filter returns at once without querying the service again.
      // OnCoverageTreeStructureChanged clears the stored filter first, so it always searches again.
      if (myQuickSearchFilter == quickSearchFilter)
        return Task.FromResult(true);
      myQuickSearchFilter = quickSearchFilter;
      if (string.IsNullOrEmpty(myQuickSearchFilter))
      {
        myQuickSearchMatchingSymbolIndices.Clear();
        myQuickSearchParentIds.Clear();
        return Task.FromResult(true);
      }
      // A separate continuation logs faults, while the continuation below simply reports false for
      // a faulted or cancelled search.
      var task = myCoverageTreeQuickSearchService.GetQuickSearchResultAsync(quickSearchFilter);
      task.ContinueWith(t => myLogger.LogAggregatedException(t.Exception, false), TaskContinuationOptions.OnlyOnFaulted);
      // The result continuation runs on the caller's synchronization context, so the caches are
      // changed on that thread; TaskScheduler.FromCurrentSynchronizationContext throws if the
      // caller has no such context.
      return task.ContinueWith(t =>
      {
        if (t.Status != TaskStatus.RanToCompletion)
          return false;
        // The caches are cleared only when new results are available, then filled from the
        // result's matching nodes and parent ids.
        myQuickSearchMatchingSymbolIndices.Clear();
        myQuickSearchParentIds.Clear();
        foreach (var matchingNodeInfo in t.Result.MatchingNodes)
          myQuickSearchMatchingSymbolIndices[matchingNodeInfo.NodeId] = matchingNodeInfo.MatchingSymbolIndices;
        foreach (var parentId in t.Result.ParentIds)
          myQuickSearchParentIds.Add(parentId);
        return true;
      }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
    }

    public bool NodeMatchesQuickSearch(TreeModelNode modelNode)
    {
      // With no filter, every node counts as a match.
      if (string.IsNullOrEmpty(myQuickSearchFilter))
        return true;
      var coverageNodeId = GetCoverageNodeId(modelNode);
      return myQuickSearchMatchingSymbolIndices.ContainsKey(coverageNodeId);
    }

    public bool NodeHasQuickSearchMatchingChildren(TreeModelNode modelNode)
    {
      // With no filter, every node is treated as having matching children.
      if (string.IsNullOrEmpty(myQuickSearchFilter))
        return true;
      var coverageNodeId = GetCoverageNodeId(modelNode);
      return myQuickSearchParentIds.Contains(coverageNodeId);
    }

    /// <summary>
    /// Merges adjacent matched indices into ranges. Example: indices [0,1,2,5,9] with visible text
    /// "Foo.Bar…" of length 8. Dropping the ellipsis gives 7, and TakeWhile keeps 0,1,2,5. The run
    /// 0–2 is yielded as (0,3) when 5 breaks adjacency, and (5,1) is yielded after the loop.
    /// </summary>
    public IEnumerable<HighlightedRange> GetQuickSearchHighlightings(TreeModelNode modelNode, string visibleText)
    {
      if (!string.IsNullOrEmpty(myQuickSearchFilter))
      {
        var coverageNodeId = GetCoverageNodeId(modelNode);
        int[] matchingSymbolIndices;
        if (myQuickSearchMatchingSymbolIndices.TryGetValue(coverageNodeId, out matchingSymbolIndices))
        {
          var visibleTextLength = visibleText.Length;
          if (visibleTextLength == 0)
            yield break;
          if (StringUtil.Last(visibleText).Equals(EllipsisChar))
          {
            if (--visibleTextLength == 0)
              yield break;
          }
          var rangeStart = -1;
          var rangeEnd = -1;
          // TakeWhile stops at the first index past the visible text, so this assumes the indices
          // are in ascending order.
          foreach (var index in matchingSymbolIndices.TakeWhile(index => index < visibleTextLength))
          {
            // A new run starts on the first index or whenever the index is not adjacent to the
            // current run's end; the finished run is yielded first.
            if (rangeStart < 0 || index > rangeEnd + 1)
            {
              if (rangeStart >= 0)
                yield return new HighlightedRange(rangeStart, rangeEnd - rangeStart + 1);
              rangeStart = index;
              rangeEnd = index;
            }
            else
              ++rangeEnd;
          }
          if (rangeStart >= 0)
            yield return new HighlightedRange(rangeStart, rangeEnd - rangeStart + 1);
        }
      }
    }

    private static CoverageNodeId GetCoverageNodeId(TreeModelNode modelNode)
    {
      // Every node's DataValue must be CoverageTreeModelNodeData; any other type throws
      // InvalidCastException here.
      return ((CoverageTreeModelNodeData) modelNode.DataValue).Id;
    }

    public ICoverageTreeColumnPresenter SymbolColumnPresenter
    {
      get { return mySymbolColumnPresenter; }
    }

    public IEnumerable<ICoverageTreeDetailsColumnPresenter> DetailsColumnPresenters
    {
      get { return myDetailsColumnPresenters; }
    }

    public string ContextMenuActionGroupName
    {
      get { return "CoverageTree.ContextMenu"; }
    }

    public Task<bool> TryLocateActiveNodeInCodeAsync(PopupWindowContextSource windowContext)
    {
      // Navigation happens only when exactly one node is active and a navigation service was
      // supplied; otherwise the result is false.
      var activeNodeIds = ActiveNodeIds.ToList();
      return activeNodeIds.Count == 1 && myCoverageTreeNavigationService != null
        ? myCoverageTreeNavigationService.TryLocateCoverageNodeInCodeAsync(activeNodeIds.Single(), windowContext)
        : Task.FromResult(false);
    }

    public TreeModel TreeModel
    {
      get
      {
        // The column list is the details presenters, in priority order, followed by the symbol
        // column last.
        return myTreeModel ?? (
          myTreeModel = new CoverageTreeModel(myCoverageTreeStructureProvider, myAllDetailsProviders,
            CollectionUtil.Concat<ICoverageTreeColumnPresenter>(myDetailsColumnPresenters, mySymbolColumnPresenter)));
      }
    }

    public Func<IEnumerable<StatefulNodeDescriptor>> ObtainStatefulNodes { private get; set; }

    public Action<IEnumerable<StatefulNodeDescriptor>> RestoreStatefulNodes
    {
      private get { return myRestoreStatefulNodes; }
      set
      {
        // Assigning the same delegate again does nothing.
        if (myRestoreStatefulNodes == value)
          return;
        myRestoreStatefulNodes = value;
        // Stashed node state is replayed exactly once, on the first non-null assignment after it
        // was stored.
        if (value != null && myPendingStatefulNodes != null)
        {
          myRestoreStatefulNodes(myPendingStatefulNodes);
          myPendingStatefulNodes = null;
        }
      }
    }

    public Func<IEnumerable<ColumnState>> ObtainColumnsState { private get; set; }

    public Action<IEnumerable<ColumnState>> RestoreColumnsState
    {
      private get { return myRestoreColumnsState; }
      set
      {
        if (myRestoreColumnsState == value)
          return;
        myRestoreColumnsState = value;
        // Pending column state is applied once, as soon as a restore callback is available, and
        // then dropped.
        if (value != null && myPendingColumnStates != null)
        {
          myRestoreColumnsState(myPendingColumnStates);
          myPendingColumnStates = null;
        }
      }
    }

    private void OnCoverageTreeStructureChanged()
    {
      // Clearing the stored filter forces PrepareQuickSearch to query again against the new
      // structure. The model update is requested after that search finishes, whatever its outcome.
      var quickSearchFilter = myQuickSearchFilter;
      myQuickSearchFilter = null;
      PrepareQuickSearch(quickSearchFilter).ContinueWith(_ => myTreeModelUpdateRequestedGroupingEvent.FireIncomingDontProlongate());
    }

    /// <summary>
    /// Details changes need no new search, only a batched model refresh.
    /// </summary>
    private void OnCoverageTreeDetailsChanged()
    {
      myTreeModelUpdateRequestedGroupingEvent.FireIncomingDontProlongate();
    }

    private void OnSelectCoverageNodeRequested(CoverageNodeId nodeId)
    {
      // The request is ignored when the id is null or the view has not assigned
      // SelectCoverageNode.
      if (nodeId == null || SelectCoverageNode == null)
        return;
      // The list holds the requested node first, followed by the ids returned by GetParentIds for
      // it.
      var selectionNodeIds = new JetList<CoverageNodeId> {nodeId};
      selectionNodeIds.AddRange(myCoverageTreeStructureProvider.GetParentIds(nodeId));
      // The view mode is switched and activation requested before the selection callback runs.
      myViewModeChanged.Fire(CoverageTreeViewMode.Value);
      myActivationRequested.Fire();
      SelectCoverageNode(selectionNodeIds);
    }

    public ISignal<SnapshotViewMode> ViewModeChanged
    {
      get { return myViewModeChanged; }
    }

    public ISimpleSignal ActivationRequested
    {
      get { return myActivationRequested; }
    }

    public void TrySetFocus()
    {
      // Does nothing until the view assigns SetFocus.
      SetFocus?.Invoke();
    }
  }
}
