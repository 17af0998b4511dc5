/*
 * Defines the contract for the per-buffer context that links a text buffer's document to the
 * covered-statement highlighter.
 */
using JetBrains.DocumentModel;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.CoveringTestsViewer
{
  internal interface IVsTextBufferContext
  {
    IDocument Document { get; }

    ICoveredStatementHighlighter CoveredStatementHighlighter { get; }
  }
}
