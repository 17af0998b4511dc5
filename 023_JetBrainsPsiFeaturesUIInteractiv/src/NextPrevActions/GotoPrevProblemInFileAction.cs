/*
 * Implements the previous-problem-in-file action; its handler accepts highlighters that end before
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
  [Action("GotoPrevHighlight", typeof(Strings), "PreviousIssueInFileActionText", VsShortcuts = new[] { "Alt+PageUp" }, IdeaShortcuts = new[] { "Shift+F12" }, Id = 57)]
  public class GotoPrevProblemInFileAction : GotoNextPrevInFileActionBase
  {
    protected override NextPrevHandler CreateHandler(Lifetime lifetime, ISolution solution, IDataContext dataContext)
    {
      return new PrevProblemHandler(lifetime, solution, dataContext);
    }

    private class PrevProblemHandler : NextPrevProblemInFileHandler
    {
      public PrevProblemHandler([NotNull] Lifetime lifetime, [NotNull] ISolution solution, [NotNull] IDataContext dataContext)
        : base(lifetime, solution, dataContext)
      {
      }

      protected override bool IsSuitableByPosition(IHighlighter marker)
      {
        // The comparison is strict, so a highlighter that ends exactly at the caret offset is not
        // a candidate.
        return marker.Range.EndOffset < CaretOffset;
      }

      protected override bool IsBetter(IHighlighter first, [CanBeNull] IHighlighter second)
      {
        // The first highlighter wins when it starts at or after the second one ends, so the latest
        // candidate before the caret is kept. For example, ranges 10–20 and 25–30 keep 25–30.
        return second == null || first.Range.StartOffset >= second.Range.EndOffset;
      }
    }
  }
}
