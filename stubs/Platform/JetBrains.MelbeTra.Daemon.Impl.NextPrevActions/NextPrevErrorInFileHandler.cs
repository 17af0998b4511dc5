// Stand-in for the product's finder of the next or previous error in the current file (an engine part, not rebuilt),
// from the caret, wrapping round the file.
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Daemon.Impl.NextPrevActions
{
  public class NextPrevErrorInFileHandler : NextPrevHandler
  {
    private readonly bool myIsNext;

    public NextPrevErrorInFileHandler(Lifetime lifetime, ISolution solution, IDataContext dataContext, bool isNext) : base(lifetime, solution, dataContext)
    {
      myIsNext = isNext;
    }

    public override bool FindTarget(out IProjectFile projectFile, out int offset, out IPsiSourceFile sourceFile)
    {
      var results = Solution.TryGetComponent<HighlightingResultsMap>();
      var errors = CurrentFile == null || results == null
        ? new IIssue[0]
        : results.Errors.GetIssues(CurrentFile.Ptr(), false).OrderBy(issue => issue.NavigationOffset).ToArray();
      var target = myIsNext
        ? errors.FirstOrDefault(issue => issue.NavigationOffset > CaretOffset) ?? errors.FirstOrDefault()
        : errors.LastOrDefault(issue => issue.NavigationOffset < CaretOffset) ?? errors.LastOrDefault();
      return Found(target, out projectFile, out offset, out sourceFile);
    }
  }
}
