// Stand-in for the product's issue found by the solution-wide analysis: its type, file, message, range and whether the
// user ignores it.
using System;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis
{
  public interface IIssue
  {
    IIssueType IssueType { get; }
    SourceFilePtr File { get; }
    string Message { get; }
    TextRange? Range { get; }

    /// <summary>The offset that navigation goes to.</summary>
    int NavigationOffset { get; }

    bool Ignored { get; set; }

    /// <summary>Whether its file still stands.</summary>
    bool IsValid { get; }

    Severity GetSeverity();

    /// <summary>Marks it ignored or not, and tells the results map that its file's issues changed.</summary>
    void SetIgnored(HighlightingResultsMap resultsMap, bool ignored);

    void UpdateRange(Func<TextRange, TextRange> update);
  }
}
