/*
 * Holds the one document range currently highlighted as a covered statement, in a property that
 * other code can observe but not set. The property is locked with a private read-only token, so
 * only HighlightStatement and HideHighlighting change it. Hiding stores the invalid range, which
 * the tagger treats as having nothing to highlight.
 */
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.CoveringTestsViewer
{
  [SolutionComponent]
  internal class CoveredStatementHighlighter : ICoveredStatementHighlighter
  {
    private readonly StandardPreconditions.ReadonlyToken myReadonlyToken =
      new StandardPreconditions.ReadonlyToken("CoveredStatementHighlighter.ReadonlyToken");

    public CoveredStatementHighlighter(Lifetime lifetime)
    {
      HighlightedStatement = new Property<DocumentRange>(lifetime,
        "CoveredStatementHighlighter.HighlightedStatement", DocumentRange.InvalidRange).
        EnsureReadonly(myReadonlyToken);
    }

    public IProperty<DocumentRange> HighlightedStatement { get; private set; }

    public void HighlightStatement(DocumentRange documentRange)
    {
      HighlightedStatement.SetValue(documentRange, myReadonlyToken);
    }

    public void HideHighlighting()
    {
      HighlightedStatement.SetValue(DocumentRange.InvalidRange, myReadonlyToken);
    }
  }
}
