/*
 * Controls the highlighting of one covered statement. The highlighted range can be observed
 * through a property, and two methods show or hide the highlighting.
 */
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.CoveringTestsViewer
{
  public interface ICoveredStatementHighlighter
  {
    [NotNull]
    IProperty<DocumentRange> HighlightedStatement { get; }

    void HighlightStatement(DocumentRange documentRange);

    void HideHighlighting();
  }
}
