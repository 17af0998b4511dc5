// Stand-in for the product's map of the solution-wide analysis' results (an engine, not rebuilt): the issues that each
// stage found in each file, as the engine stores them, its groups of errors and warnings, and the files that wait to be
// analysed again. Reads and writes run under its lock.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis
{
  [SolutionComponent]
  public class HighlightingResultsMap : IIssueSet
  {
    private readonly object myLock = new object();
    private readonly Dictionary<SourceFilePtr, FileHighlightingResults> myResults = new Dictionary<SourceFilePtr, FileHighlightingResults>();
    private readonly HashSet<SourceFilePtr> myFilesToBeReanalyzed = new HashSet<SourceFilePtr>();

    public HighlightingResultsMap()
    {
      Errors = new SeverityGroup(this, severity => severity == Severity.ERROR);
      Warnings = new SeverityGroup(this, severity => severity == Severity.WARNING);
    }

    public IIssueGroup Errors { get; }
    public IIssueGroup Warnings { get; }
    public ISimpleSignal FilesToBeReanalyzedChanged { get; } = new SimpleSignal("HighlightingResultsMap.FilesToBeReanalyzedChanged");

    public void RunOperationWithLock(Action operation)
    {
      lock (myLock)
        operation();
    }

    /// <summary>The file's stored results; empty for a file with none.</summary>
    public FileHighlightingResults this[SourceFilePtr file]
    {
      get
      {
        lock (myLock)
          return myResults.TryGetValue(file, out var results) ? results : new FileHighlightingResults();
      }
    }

    /// <summary>What the engine does when a stage has analysed a file: stores its issues, and the file no longer waits.</summary>
    public void SetStageResults(SourceFilePtr file, string stage, params Issue[] issues)
    {
      lock (myLock)
      {
        if (!myResults.TryGetValue(file, out var results))
          myResults[file] = results = new FileHighlightingResults();
        results.StageResults[stage] = new StageHighlightingResult(issues);
        myFilesToBeReanalyzed.Remove(file);
      }
      OnIgnoreChanged(file);
      FilesToBeReanalyzedChanged.Fire();
    }

    /// <summary>What the engine does when a file changed: it waits to be analysed again.</summary>
    public void MarkToBeReanalyzed(SourceFilePtr file)
    {
      lock (myLock)
        myFilesToBeReanalyzed.Add(file);
      FilesToBeReanalyzedChanged.Fire();
    }

    public bool IsFileToBeReanalyzed(SourceFilePtr file)
    {
      lock (myLock)
        return myFilesToBeReanalyzed.Contains(file);
    }

    /// <summary>Tells the groups that the file's issues changed.</summary>
    public void OnIgnoreChanged(SourceFilePtr file)
    {
      Errors.Changed.Fire();
      Warnings.Changed.Fire();
    }

    private List<IIssue> AllIssues()
    {
      lock (myLock)
        return myResults.Values.SelectMany(results => results.StageResults.Values).SelectMany(stage => stage.Issues).Cast<IIssue>().ToList();
    }

    private sealed class SeverityGroup : IIssueGroup
    {
      private readonly HighlightingResultsMap myMap;
      private readonly Func<Severity, bool> myFilter;

      public SeverityGroup(HighlightingResultsMap map, Func<Severity, bool> filter)
      {
        myMap = map;
        myFilter = filter;
      }

      public ISimpleSignal Changed { get; } = new SimpleSignal("HighlightingResultsMap.Group.Changed");

      public IEnumerable<IIssue> GetIssues(bool includeIgnored) =>
        myMap.AllIssues().Where(issue => myFilter(issue.GetSeverity()) && (includeIgnored || !issue.Ignored)).ToList();

      public IEnumerable<IIssue> GetIssues(SourceFilePtr file, bool includeIgnored) => GetIssues(includeIgnored).Where(issue => issue.File.Equals(file)).ToList();

      public int GetIssueCount(bool includeIgnored) => GetIssues(includeIgnored).Count();

      public int GetIssueCount(SourceFilePtr file, bool includeIgnored) => GetIssues(file, includeIgnored).Count();

      public IEnumerable<SourceFilePtr> GetFilesWithIssues(bool includeIgnored) => GetIssues(includeIgnored).Select(issue => issue.File).Distinct().ToList();
    }
  }
}
