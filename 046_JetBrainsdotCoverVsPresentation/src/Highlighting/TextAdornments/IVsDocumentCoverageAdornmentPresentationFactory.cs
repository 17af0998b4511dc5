/*
 * Factory that tries to build an adornment presentation for one statement's coverage info, given a
 * lifetime.
 */
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.TextAdornments
{
  public interface IVsDocumentCoverageAdornmentPresentationFactory
  {
    /// <summary>
    /// Returns false when this factory makes no adornment for the statement.
    /// </summary>
    bool TryCreatePresentation([NotNull] Lifetime lifetime,
                               [NotNull] StatementCoverageInfo statementCoverageInfo,
                               [NotNull] out IVsDocumentCoverageAdornmentPresentation presentation);
  }
}
