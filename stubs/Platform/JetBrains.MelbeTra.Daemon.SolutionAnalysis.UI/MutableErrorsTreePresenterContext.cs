// Stand-in for the product's context of the errors view's tree that the user changes: the tree shows the errors, and the
// warnings too while the warnings mode shows them (Warning or Aware); ignored issues only when asked. Changed fires when
// either choice changes.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Psi.Pointers;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI
{
  public class MutableErrorsTreePresenterContext : IErrorsTreeContext
  {
    private readonly HighlightingResultsMap myIssueSet;
    private readonly IProperty<SweaWarningsMode> myWarningsMode;
    private readonly IIssueGroup myErrorsAndWarnings;
    private bool myShowIgnoredIssues;

    public MutableErrorsTreePresenterContext(Lifetime lifetime, HighlightingResultsMap issueSet, IProperty<SweaWarningsMode> warningsMode, IShellLocks locks)
    {
      myIssueSet = issueSet;
      myWarningsMode = warningsMode;
      myErrorsAndWarnings = new UnionGroup(lifetime, issueSet.Errors, issueSet.Warnings);
      Changed = new SimpleSignal(lifetime, "MutableErrorsTreePresenterContext.Changed");
      warningsMode.Change.Advise(lifetime, _ => Changed.Fire());
    }

    /// <summary>Fired when the tree is to show other issues.</summary>
    public ISimpleSignal Changed { get; }

    public IIssueSet IssueSet => myIssueSet;

    public bool ShowIgnoredIssues
    {
      get => myShowIgnoredIssues;
      set
      {
        if (myShowIgnoredIssues == value)
          return;
        myShowIgnoredIssues = value;
        Changed.Fire();
      }
    }

    public IIssueGroup IssueGroup =>
      myWarningsMode.Value == SweaWarningsMode.Warning || myWarningsMode.Value == SweaWarningsMode.Aware ? myErrorsAndWarnings : myIssueSet.Errors;

    public bool CanSetStyleForEnvoy => true;

    public bool CanSetIssueCount => true;

    private sealed class UnionGroup : IIssueGroup
    {
      private readonly IIssueGroup[] myGroups;

      public UnionGroup(Lifetime lifetime, params IIssueGroup[] groups)
      {
        myGroups = groups;
        Changed = new SimpleSignal(lifetime, "UnionGroup.Changed");
        foreach (var group in groups)
          group.Changed.Advise(lifetime, Changed.Fire);
      }

      public ISimpleSignal Changed { get; }

      public int GetIssueCount(bool includeIgnored) => myGroups.Sum(group => group.GetIssueCount(includeIgnored));

      public int GetIssueCount(SourceFilePtr file, bool includeIgnored) => myGroups.Sum(group => group.GetIssueCount(file, includeIgnored));

      public IEnumerable<SourceFilePtr> GetFilesWithIssues(bool includeIgnored) => myGroups.SelectMany(group => group.GetFilesWithIssues(includeIgnored)).Distinct().ToList();

      public IEnumerable<IIssue> GetIssues(bool includeIgnored) => myGroups.SelectMany(group => group.GetIssues(includeIgnored)).ToList();

      public IEnumerable<IIssue> GetIssues(SourceFilePtr file, bool includeIgnored) => myGroups.SelectMany(group => group.GetIssues(file, includeIgnored)).ToList();
    }
  }
}
