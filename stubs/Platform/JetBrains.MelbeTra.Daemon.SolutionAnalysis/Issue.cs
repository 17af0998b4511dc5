// Stand-in for the product's issue as the solution-wide analysis stores it in a file's results.
using System;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis
{
  /// <summary>
  /// Severity comes from a static or configurable issue type, otherwise warning; an issue without a
  /// range gives navigation offset -1.
  /// </summary>
  public class Issue : IIssue
  {
    public Issue(IIssueType issueType, SourceFilePtr file, string message, TextRange? range)
    {
      IssueType = issueType;
      File = file;
      Message = message;
      Range = range;
    }

    public IIssueType IssueType { get; }
    public SourceFilePtr File { get; }
    public string Message { get; }
    public TextRange? Range { get; private set; }
    public int NavigationOffset => Range?.StartOffset ?? -1;
    public bool Ignored { get; set; }
    public bool IsValid => File.File != null && File.File.IsValid();

    public Severity GetSeverity() => IssueType switch
    {
      StaticIssueType fixedType => fixedType.Severity,
      ConfigurableIssueType configurable => configurable.Severity,
      _ => Severity.WARNING
    };

    public void SetIgnored(HighlightingResultsMap resultsMap, bool ignored)
    {
      Ignored = ignored;
      resultsMap.OnIgnoreChanged(File);
    }

    public void UpdateRange(Func<TextRange, TextRange> update)
    {
      if (Range != null)
        Range = update(Range.Value);
    }

    public override string ToString() => Message;
  }
}
