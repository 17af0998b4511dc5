/*
 * Implements the next-problem-in-file action; its handler accepts highlighters that start after
 * the caret and keeps the one nearest to it.
 */
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Daemon.Impl.NextPrevActions;
using JetBrains.TextControl.DocumentMarkup;
using Strings = JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources.Strings;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.NextPrevActions
{
  [Action("GotoNextHighlight", typeof(Strings), "NextIssueInFileActionText", VsShortcuts = new[] { "Alt+PageDown" }, IdeaShortcuts = new[] { "F12" }, Id = 56)]
  public class GotoNextProblemInFileAction : GotoNextPrevInFileActionBase
  {
    protected override NextPrevHandler CreateHandler(Lifetime lifetime, ISolution solution, IDataContext dataContext)
    {
      return new NextProblemHandler(lifetime, solution, dataContext);
    }

    private class NextProblemHandler : NextPrevProblemInFileHandler
    {
      public NextProblemHandler([NotNull] Lifetime lifetime, [NotNull] ISolution solution, [NotNull] IDataContext dataContext)
        : base(lifetime, solution, dataContext)
      {
      }

      protected override bool IsSuitableByPosition(IHighlighter marker)
      {
        // The comparison is strict, so a highlighter that starts exactly at the caret offset is
        // not a candidate.
        return marker.Range.StartOffset > CaretOffset;
      }

      protected override bool IsBetter(IHighlighter first, [CanBeNull] IHighlighter second)
      {
        // The first highlighter wins when it ends at or before the second one starts, so the
        // earliest candidate is kept. For example, ranges 10–20 and 25–30 keep 10–20, and an
        // overlapping range never replaces the current best.
        return second == null || first.Range.EndOffset <= second.Range.StartOffset;
      }
    }
  }
}
