/*
 * Snapshot of the indicator's coverage percent and uncovered statement offsets, published through
 * the data context under the IndicatorContext constant.
 */
using System.Collections.Generic;
using JetBrains.Application.DataContext;

namespace JetBrains.dotCover.Vs.Presentation.DocumentSummary
{
  internal class DocumentCoverageErrorStripeIndicatorContext
  {
    public int CoveragePercent { get; }
    /// <summary>
    /// Ascending start offsets of uncovered, unchanged statements; null before the indicator's
    /// first update.
    /// </summary>
    public IReadOnlyList<int> UncoveredStatementOffsets { get; }

    public DocumentCoverageErrorStripeIndicatorContext(int coveragePercent,
      IReadOnlyList<int> uncoveredStatementOffsets)
    {
      CoveragePercent = coveragePercent;
      UncoveredStatementOffsets = uncoveredStatementOffsets;
    }
  }

  internal static class DocumentCoverageErrorStripeIndicatorDataConstants
  {
    public static readonly DataConstant<DocumentCoverageErrorStripeIndicatorContext> IndicatorContext =
      new DataConstant<DocumentCoverageErrorStripeIndicatorContext>("DocumentCoverageErrorStripeIndicatorContext");
  }
}
