using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.GroupingEvents;
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.ProjectModel;
using JetBrains.Util.Concurrency;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New
{
  /// <summary>
  /// The errors view's tree of the issues that the context shows: a node for each file with issues, in the order of their
  /// paths, holding a node for each of its issues, in the order of their offsets. Each node is presented, styled and
  /// holds its state: the share of its issues ignored, those it can ignore, and whether its file waits to be analysed
  /// again. A change of the issues or of what the context shows makes the tree again; a change of the files that wait to
  /// be analysed restyles the nodes of the files.
  /// </summary>
  internal class SweaLiveTreeModel : LiveTreeGroupModel<object>
  {
    private readonly MutableErrorsTreePresenterContext myContext;
    private readonly IssueInfoCache myIssueInfoCache;
    private readonly UpdateRequestStore myUpdateRequestStore;
    private readonly SweaTreePresenter myPresenter;
    private readonly SweaProgressIndicatorTracker myProgressTracker;
    private List<SweaCompositeRichTextLiveTreeNode> myRoots = new List<SweaCompositeRichTextLiveTreeNode>();

    public SweaLiveTreeModel(Lifetime lifetime, MutableErrorsTreePresenterContext context, IssueInfoCache issueInfoCache,
      ISimpleSignal[] issuesChanged, ISimpleSignal filesToBeReanalyzedChanged, UpdateRequestStore updateRequestStore,
      IShellLocks locks, IGroupingEventFactory groupingEventFactory, ReadWriteLock @lock, SweaTreePresenter presenter,
      IAbstractAsyncCommitService asyncCommitService, IFreeThreadedThrottlingGroupingEventFactory throttlingGroupingEventFactory,
      SweaProgressIndicatorTracker progressTracker, INodeChildrenUpdaterFactory nodeChildrenUpdaterFactory)
      : base(lifetime, @lock, locks, null, null)
    {
      myContext = context;
      myIssueInfoCache = issueInfoCache;
      myUpdateRequestStore = updateRequestStore;
      myPresenter = presenter;
      myProgressTracker = progressTracker;

      foreach (var signal in issuesChanged)
        signal.Advise(lifetime, () => Request(new UpdateRequest(true)));
      filesToBeReanalyzedChanged.Advise(lifetime, () => Request(new UpdateRequest(new HashSet<SourceFilePtr>(FilesShown()))));
      context.Changed.Advise(lifetime, () => Request(null));
      Request(new UpdateRequest(true));
    }

    public override IEnumerable<JetBrains.TreeModels.TreeModelNode> Roots
    {
      get
      {
        using (Lock.ReadLock.InterruptableUsing())
          return myRoots.ToList();
      }
    }

    private IEnumerable<SourceFilePtr> FilesShown()
    {
      using (Lock.ReadLock.InterruptableUsing())
        return myRoots.Select(node => FileOf(node.DataValue)).ToList();
    }

    /// <summary>Adds the request (none: the store has one already) and carries out what the store holds.</summary>
    private void Request(UpdateRequest request)
    {
      if (request != null)
        myUpdateRequestStore.Add(request);
      var pending = myUpdateRequestStore.Take();
      if (pending == null)
        return;
      myProgressTracker.BeginUpdate();
      try
      {
        using (Lock.WriteLock.InterruptableUsing())
        {
          if (pending.ShouldUpdateAll)
            Rebuild();
          else
            foreach (var fileNode in myRoots.Where(node => pending.Files.Contains(FileOf(node.DataValue))))
              UpdateState(fileNode);
        }
      }
      finally
      {
        myProgressTracker.EndUpdate();
      }
    }

    private void Rebuild()
    {
      myIssueInfoCache.Reset();
      var group = myContext.IssueGroup;
      var showIgnored = myContext.ShowIgnoredIssues;
      var roots = new List<SweaCompositeRichTextLiveTreeNode>();
      foreach (var file in group.GetFilesWithIssues(showIgnored).Where(file => file.File != null)
                 .OrderBy(file => file.File.ToProjectFile()?.Location.FullPath ?? file.File.DisplayName, StringComparer.OrdinalIgnoreCase))
      {
        var projectFile = file.File.ToProjectFile();
        var envoy = projectFile != null ? new ProjectModelElementEnvoy(projectFile, file.File.PsiModule?.TargetFrameworkId) : null;
        var fileNode = new SweaCompositeRichTextLiveTreeNode(null, envoy ?? (object) new IssueSourceFileProvider(file));
        foreach (var issue in group.GetIssues(file, showIgnored).OrderBy(issue => issue.NavigationOffset))
        {
          var occurrence = IssueOccurrence.Create(issue, envoy);
          myIssueInfoCache.GetInfo(occurrence);
          fileNode.Children.Add(new SweaRichTextLiveTreeNode(fileNode, occurrence));
        }
        roots.Add(fileNode);
      }
      myRoots = roots;
      foreach (var fileNode in roots)
        UpdateState(fileNode);
    }

    /// <summary>The file node's and its issues' state, then their presentation and style.</summary>
    private void UpdateState(SweaCompositeRichTextLiveTreeNode fileNode)
    {
      var toBeReanalyzed = myContext.IssueSet.IsFileToBeReanalyzed(FileOf(fileNode.DataValue));
      foreach (SweaRichTextLiveTreeNode issueNode in fileNode.Children)
      {
        var issue = ((IIssueOccurrence) issueNode.DataValue).Issue;
        issueNode.Ignored.Value = issue.Ignored ? 1 : 0;
        issueNode.CanIgnore.Value = issue.Ignored ? 0 : 1;
        issueNode.IsToBeReanalyzed.Value = !issue.IsValid || toBeReanalyzed;
      }
      fileNode.Ignored.Value = fileNode.Children.Count == 0 ? 0 : fileNode.Children.Cast<ISweaLiveTreeNode>().Average(node => node.Ignored.Value);
      fileNode.CanIgnore.Value = fileNode.Children.Cast<ISweaLiveTreeNode>().Sum(node => node.CanIgnore.Value);
      fileNode.IsToBeReanalyzed.Value = toBeReanalyzed;

      Present(fileNode);
      foreach (SweaRichTextLiveTreeNode issueNode in fileNode.Children)
        Present(issueNode);
    }

    private void Present(SweaRichTextLiveTreeNode node) =>
      myPresenter.PresentObject(node.DataValue, node.PresentableItem, node, PresentationState.Normal);

    private static SourceFilePtr FileOf(object fileNodeValue) =>
      fileNodeValue is IssueSourceFileProvider provider
        ? provider.GetSourceFilePtr() ?? SourceFilePtr.Fake
        : ((fileNodeValue as ProjectModelElementEnvoy)?.GetValidProjectElement() as IProjectFile)?.ToSourceFile()?.Ptr() ?? SourceFilePtr.Fake;
  }
}
