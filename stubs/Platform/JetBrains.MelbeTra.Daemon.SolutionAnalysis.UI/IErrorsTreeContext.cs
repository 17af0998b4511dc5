// Stand-in for the product's context of a tree of the solution-wide analysis' issues: the results, which group of issues
// the tree shows, whether it shows the ignored ones, and whether it styles files and counts their issues.
namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI
{
  public interface IErrorsTreeContext
  {
    IIssueSet IssueSet { get; }

    bool ShowIgnoredIssues { get; }

    IIssueGroup IssueGroup { get; }

    bool CanSetStyleForEnvoy { get; }

    bool CanSetIssueCount { get; }
  }
}
