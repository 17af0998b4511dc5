/*
 * Builds error-stripe indicator presentations from a document's coverage percent and its
 * per-statement coverage details. It also exposes a signal that tells listeners the presentations
 * have changed.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;

namespace JetBrains.dotCover.Vs.Presentation.DocumentSummary
{
  public interface IDocumentCoverageErrorStripeIndicatorPresentationFactory
  {
    /// <summary>
    /// Returns false when this factory produces no presentation for the given coverage percent and
    /// details.
    /// </summary>
    bool TryCreatePresentation(int coveragePercent,
                               [NotNull] IReadOnlyList<IStatementCoverageDetails> coverageDetails,
                               [NotNull] out IDocumentCoverageErrorStripeIndicatorPresentation presentation);

    /// <summary>
    /// The signal carries no payload, so subscribers have to call TryCreatePresentation again to
    /// get an updated presentation.
    /// </summary>
    [NotNull]
    ISimpleSignal PresentationChanged { get; }
  }
}
