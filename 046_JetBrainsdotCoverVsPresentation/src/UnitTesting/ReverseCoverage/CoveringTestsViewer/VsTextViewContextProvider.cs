/*
 * Solution component that exposes the covered-statement highlighter it receives as its Context.
 * Buffers reach it through the context container that the tagger provider looks up.
 */
using JetBrains.DataFlow;
using JetBrains.TextControl;
using JetBrains.dotCover.Vs.Presentation.VisualStudioComponents;
using JetBrains.ProjectModel;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.CoveringTestsViewer
{
  [SolutionComponent]
  internal class VsTextViewContextProvider : VsTextViewContextProviderBase<ICoveredStatementHighlighter>
  {
    public VsTextViewContextProvider(Lifetime lifetime, ITextControlManager textControlManager,
      ICoveredStatementHighlighter coveredStatementHighlighter)
      : base(lifetime, textControlManager)
    {
      Context = coveredStatementHighlighter;
    }

    protected override ICoveredStatementHighlighter Context { get; }
  }
}
