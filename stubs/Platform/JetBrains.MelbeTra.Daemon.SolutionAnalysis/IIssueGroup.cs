// Stand-in for the product's group of the solution-wide analysis' issues (e.g. the errors): counted and listed by file,
// with or without the issues that the user ignores.
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Psi.Pointers;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis
{
  public interface IIssueGroup
  {
    /// <summary>Fired when an issue of the group comes, goes or is ignored.</summary>
    ISimpleSignal Changed { get; }

    int GetIssueCount(bool includeIgnored);
    int GetIssueCount(SourceFilePtr file, bool includeIgnored);
    IEnumerable<SourceFilePtr> GetFilesWithIssues(bool includeIgnored);
    IEnumerable<IIssue> GetIssues(bool includeIgnored);
    IEnumerable<IIssue> GetIssues(SourceFilePtr file, bool includeIgnored);
  }
}
