// Stand-in for the product's finder of the next or previous issue of any severity in the current file (an engine part,
// not rebuilt): among the highlighters of the file's issues, the best of those that suit the caret's position.
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Daemon.Impl.NextPrevActions
{
  public abstract class NextPrevProblemInFileHandler : NextPrevHandler
  {
    protected NextPrevProblemInFileHandler(Lifetime lifetime, ISolution solution, IDataContext dataContext) : base(lifetime, solution, dataContext)
    {
    }

    protected abstract bool IsSuitableByPosition(IHighlighter marker);

    protected abstract bool IsBetter(IHighlighter first, IHighlighter second);

    public override bool FindTarget(out IProjectFile projectFile, out int offset, out IPsiSourceFile sourceFile)
    {
      var results = Solution.TryGetComponent<HighlightingResultsMap>();
      IssueHighlighter best = null;
      if (CurrentFile != null && results != null)
        foreach (var issue in results[CurrentFile.Ptr()].StageResults.Values.SelectMany(stage => stage.Issues))
        {
          if (issue.Range == null || issue.Ignored) continue;
          var highlighter = new IssueHighlighter(issue);
          if (IsSuitableByPosition(highlighter) && IsBetter(highlighter, best))
            best = highlighter;
        }
      return Found(best?.Issue, out projectFile, out offset, out sourceFile);
    }

    private sealed class IssueHighlighter : IHighlighter
    {
      public IssueHighlighter(IIssue issue)
      {
        Issue = issue;
      }

      public IIssue Issue { get; }
      public TextRange Range => Issue.Range.Value;
      public object ToolTip => null;
    }
  }
}
