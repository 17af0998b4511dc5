/*
 * Browser descriptor for the solution-wide errors tree. The constructor wires a SweaTreePresenter
 * and a SweaLiveTreeModel around one shared MutableErrorsTreePresenterContext. The model is fed by
 * the error and warning change signals and the files-to-be-reanalyzed signal. A progress tracker
 * links IsBusy to IsUpdatingContent. Navigation sends issue occurrences and source-file groups to
 * a SweaTreeNavigator and everything else to the base class. The code preview is skipped when the
 * same file and ranges are requested again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Environment;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.GroupingEvents;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.UI.BindableLinq.Interfaces;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.DocumentModel;
using JetBrains.IDE;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.Common;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Feature.Services.Tree.CodePreview;
using JetBrains.MelbeTra.Feature.Services.Tree.GroupingManagement;
using JetBrains.MelbeTra.Feature.Services.Tree.SectionsManagement;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.Threading;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.Util.Concurrency;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New
{
  internal class SweaTreeDescriptor : LiveTreeModelBrowserDescriptor, IAsyncUpdatingContent, ISweaBrowserDescriptor
  {
    /// <summary>
    /// Data-context keys that other components use to read state from this tree, such as selection,
    /// all issues or the presenter context. Each is identified by its string name.
    /// </summary>
    public static readonly DataConstant<IBindable<int>> CAN_IGNORE = new DataConstant<IBindable<int>>("Swea::CanIgnore");
    public static readonly DataConstant<IBindable<double>> IGNORED = new DataConstant<IBindable<double>>("Swea::Ignored");

    public static readonly DataConstant<ICollection<IIssueInfo>> SELECTED_ISSUES_DATA_CONSTANT =
      new DataConstant<ICollection<IIssueInfo>>("SweaTreeSelectedIssues");

    public static readonly DataConstant<ICollection<ISweaLiveTreeNode>> SELECTED_NODES_DATA_CONSTANT =
      new DataConstant<ICollection<ISweaLiveTreeNode>>("SweaTreeSelectedNodes");

    public static readonly DataConstant<ICollection<IIssueInfo>> ALL_ISSUES_DATA_CONSTANT =
      new DataConstant<ICollection<IIssueInfo>>("SweaTreeAllIssues");

    public static readonly DataConstant<object> NEW_TREE_DATA_CONSTANT = new DataConstant<object>("NewSweaTree");
    public static readonly DataConstant<MutableErrorsTreePresenterContext> MUTABLE_ERRORS_TREE_PRESENTER_CONTEXT = new DataConstant<MutableErrorsTreePresenterContext>("MutableErrorsTreePresenterContext");

    /// <summary>
    /// Created in the constructor with the descriptor's lifetime and passed to the progress
    /// tracker, which drives it together with IsBusy.
    /// </summary>
    public IProperty<bool> IsUpdatingContent { get; }
    public override IAutomation SummaryAutomation => myIndicatorAutomation;

    public override TreeModel Model => myModel;

    public override StructuredPresenter<TreeModelNode, IPresentableItem> Presenter => myPresenter;
    public override LiveTreeGroupModel<object> TreeModel => myModel;
    public override bool QuickSearchSupported => true;

    /// <summary>
    /// Recomputed on every access from the grouping manager, so the current grouping configuration
    /// is always used.
    /// </summary>
    protected override LiveTreeModelGrouping<object>[] Groupings =>
      myGroupingManager.GetLiveGroupings<IOccurrence, object>(this).ToArray();

    /// <summary>
    /// Both IDs are resolved through the action definitions by group type, not by fixed strings.
    /// </summary>
    public override string ActionBarID => myActionBarManager.ActionManager.Defs.GetActionDef<SweaTreeToolbarActionGroup>().ActionId;
    public override string ContextMenuID => myActionBarManager.ActionManager.Defs.GetActionDef<ErrorsViewPopupActionGroup>().ActionId;

    private readonly SweaLiveTreeModel myModel;
    private readonly SweaTreePresenter myPresenter;
    private readonly IAutomation myIndicatorAutomation;

    [NotNull]
    private readonly GroupingManager myGroupingManager;

    [NotNull]
    private readonly IActionBarManager myActionBarManager;

    private readonly SweaTreeNavigator mySweaTreeNavigator;
    private readonly MutableErrorsTreePresenterContext myContext;


    private IEnumerable<IOccurrence> myItems;
    private ICollection<OccurrenceSection> myOccurrenceSections;
    private bool myMergeOccurrences = false;
    private IIgnoredNodes myIgnoredNodes;
    private IOccurrenceFilters myFilters;
    private IUserDataHolder myUserDataHolder;

    public SweaTreeDescriptor(
      [NotNull] Lifetime lifetime,
      [NotNull] ISolution solution,
      [NotNull] HighlightingResultsMap issueSet,
      [NotNull] IAutomation indicatorAutomation,
      [NotNull] IShellLocks locks,
      [NotNull] IGroupingEventFactory groupingEventFactory,
      [NotNull] NodeChildrenUpdaterFactoryForRichTextLiveModelHolder nodeChildrenUpdaterFactoryForRichTextLiveModelHolder,
      [NotNull] GroupingManager groupingManager,
      [NotNull] IActionBarManager actionBarManager,
      [NotNull] MutableErrorsTreePresenterContext context,
      [NotNull] IssueInfoCache issueInfoCache) : base(solution)
    {
      myIndicatorAutomation = indicatorAutomation;
      myGroupingManager = groupingManager;
      myActionBarManager = actionBarManager;
      mySweaTreeNavigator = new SweaTreeNavigator();
      myContext = context;
      // Drops the cached preview when the lifetime ends, so the last file and ranges are not kept
      // alive.
      lifetime.AddAction(() => { myLastPreviewData = null; });

      IsUpdatingContent = new Property<bool>(lifetime, "SweaTreeDescriptor::IsUpdatingContent");

      var sweaProgressIndicationTracker =
        new SweaProgressIndicatorTracker(lifetime, IsBusy, IsUpdatingContent, locks);
      // The presenter must exist before the model, because the model receives it as an argument.
      myPresenter = new SweaTreePresenter(myContext, issueInfoCache);
      // The model gets both issue-change signals, an update request store over the shared context,
      // this descriptor's RwLock and the shared presenter. It also receives solution components
      // for commits and throttled grouping events, plus the progress tracker.
      myModel = new SweaLiveTreeModel(lifetime, myContext, issueInfoCache, new[]
        {
          issueSet.Errors.Changed,
          issueSet.Warnings.Changed
        },
        issueSet.FilesToBeReanalyzedChanged,
        new UpdateRequestStore(myContext),
        locks,
        groupingEventFactory,
        RwLock,
        myPresenter,

        solution.GetComponent<IAbstractAsyncCommitService>(),
        solution.GetComponent<IFreeThreadedThrottlingGroupingEventFactory>(),
        sweaProgressIndicationTracker,

        nodeChildrenUpdaterFactoryForRichTextLiveModelHolder.CreateFactory());
    }

    /// <summary>
    /// Accepts any IOccurrence directly and defers every other value to the base check.
    /// </summary>
    public override bool AcceptOccurrence(object value)
    {
      return value is IOccurrence
             || base.AcceptOccurrence(value);
    }

    [CanBeNull]
    private PreviewData myLastPreviewData;
    /// <summary>
    /// Issue occurrences and IssueSourceFileProvider nodes are handled by the navigator and return
    /// true. Source-file navigation asserts that the context has an issue group and passes the
    /// current ShowIgnoredIssues flag. The tab options are forwarded only to the base fallback.
    /// </summary>
    public override bool Navigate(TreeModelNode node, PopupWindowContextSource windowContext, bool transferFocus,
      TabOptions options = TabOptions.TryReuseTab)
    {
      var item = node.DataValue;
      if (item is IIssueOccurrence issueOccurrence)
      {
        mySweaTreeNavigator.Navigate(issueOccurrence, windowContext, transferFocus);
        return true;
      }

      if (item is IssueSourceFileProvider sourceFileProvider)
      {
        mySweaTreeNavigator.Navigate(Solution, sourceFileProvider, Assertion.NotNull(myContext.IssueGroup), myContext.ShowIgnoredIssues,
          windowContext, transferFocus);
        return true;
      }

      return base.Navigate(node, windowContext, transferFocus, options);
    }

    public void OnExpanded(object item)
    {
    }

    /// <summary>
    /// Skips redrawing when the file equals the previous one and the ranges match element by
    /// element in the same order. For example, ranges [A, B] shown twice redraw once, while [B, A]
    /// after [A, B] redraws. The latest data is stored in every case.
    /// </summary>
    protected override void ShowPreviewForEnvoy(ICodePanelPreviewControl panel, IOccurrence occurrence, IProjectFile projectFile, List<DocumentRange> documentRanges)
    {
      var data = new PreviewData(projectFile, documentRanges);

      var isSame = false;
      if (myLastPreviewData != null && myLastPreviewData.ProjectFile.Equals(projectFile))
        isSame = myLastPreviewData.Ranges.SequenceEqual(documentRanges);

      myLastPreviewData = data;

      if (!isSame)
        base.ShowPreviewForEnvoy(panel, occurrence, projectFile, documentRanges);
    }

    /// <summary>
    /// Snapshot of the last preview. It keeps the caller's list reference, not a copy.
    /// </summary>
    class PreviewData
    {
      public IProjectFile ProjectFile { get; }
      public List<DocumentRange> Ranges { get; }

      public PreviewData(IProjectFile projectFile, List<DocumentRange> ranges)
      {
        ProjectFile = projectFile;
        Ranges = ranges;
      }
    }
  }
}
