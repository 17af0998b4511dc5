// Stand-in for the product's finder of the next or previous error of the solution-wide analysis (an engine part, not
// rebuilt): the errors in the order of their files' names and offsets, from the current file's caret, wrapping round the
// solution; it waits while the analysis' results are not loaded.
using System;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Daemon.Impl.NextPrevActions;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.NextPrevActions
{
  public class NextPrevErrorInSolutionHandler : NextPrevHandler
  {
    private readonly bool myIsNext;

    public NextPrevErrorInSolutionHandler(Lifetime lifetime, ISolution solution, IDataContext dataContext, bool isNext) : base(lifetime, solution, dataContext)
    {
      myIsNext = isNext;
    }

    public override bool FindTarget(out IProjectFile projectFile, out int offset, out IPsiSourceFile sourceFile)
    {
      var manager = SolutionAnalysisManager.GetInstance(Solution);
      var results = Solution.TryGetComponent<HighlightingResultsMap>();
      if (manager == null || !manager.Loaded || results == null)
      {
        projectFile = null;
        offset = -1;
        sourceFile = null;
        return false;
      }
      var errors = results.Errors.GetIssues(false).Where(issue => issue.IsValid)
        .OrderBy(issue => issue.File.File.DisplayName, StringComparer.Ordinal).ThenBy(issue => issue.NavigationOffset).ToList();
      var here = CurrentFile?.DisplayName ?? "";
      Func<IIssue, int> compare = issue =>
      {
        var byFile = string.CompareOrdinal(issue.File.File.DisplayName, here);
        return byFile != 0 ? byFile : issue.NavigationOffset.CompareTo(CaretOffset);
      };
      var target = myIsNext
        ? errors.FirstOrDefault(issue => compare(issue) > 0) ?? errors.FirstOrDefault()
        : errors.LastOrDefault(issue => compare(issue) < 0) ?? errors.LastOrDefault();
      return Found(target, out projectFile, out offset, out sourceFile);
    }
  }
}
