/*
 * Factory that tries to build a marker presentation for a single line of a document. It takes the
 * document file name, the line number and the coverage info of the statements on that line.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting
{
  public interface IVsDocumentCoverageMarkerPresentationFactory
  {
    /// <summary>
    /// Returns false when this factory makes no marker for the input. The text view context lists
    /// several of these factories.
    /// </summary>
    bool TryCreatePresentation([NotNull] string documentFileName,
                               int lineNumber,
                               [NotNull] IEnumerable<StatementCoverageInfo> statementsCoverageInfo,
                               [NotNull] out IVsDocumentCoverageMarkerPresentation presentation);
  }
}
