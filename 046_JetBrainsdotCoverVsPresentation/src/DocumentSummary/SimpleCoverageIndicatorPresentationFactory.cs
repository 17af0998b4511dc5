/*
 * Builds a presentation for plain coverage data whose details are SimpleCoverageDetails. The icon
 * depends only on the percent, and the tooltip is a single line such as "73% covered". The popup
 * group is fixed, and the result is never faded.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Vs.Presentation.Resources;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.DocumentSummary
{
  [ShellComponent]
  internal class SimpleCoverageIndicatorPresentationFactory : IDocumentCoverageErrorStripeIndicatorPresentationFactory
  {
    public SimpleCoverageIndicatorPresentationFactory(Lifetime lifetime)
    {
      PresentationChanged =
        new SimpleSignal(lifetime, "SimpleCoverageIndicatorPresentationFactory.PresentationChanged");
    }

    public bool TryCreatePresentation(int coveragePercent,
      IReadOnlyList<IStatementCoverageDetails> coverageDetails,
      out IDocumentCoverageErrorStripeIndicatorPresentation presentation)
    {
      presentation = null;

      // An empty list is declined, although the indicator hides empty documents before asking any
      // factory.
      if (coverageDetails.IsEmpty())
        return false;

      // Only the first entry's type is checked, so the whole list is judged by it.
      if (!(coverageDetails[0] is SimpleCoverageDetails))
        return false;

      var iconId = GetIndicatorIconId(coveragePercent);

      var tooltipContent = SimpleCoverageIndicatorTooltipBuilder.BuildTooltip(coveragePercent);

      // Faded is false, so this presentation dims only when the document has changed.
      presentation = new IndicatorPresentation(tooltipContent, "DocumentCoverageErrorStripeIndicator.SimpleCoverage.Popup", iconId, false);
      return true;
    }

    public ISimpleSignal PresentationChanged { get; private set; }

    /// <summary>
    /// 0 maps to not covered, 100 to success, and any value in between, such as 1 or 99, to partly
    /// covered.
    /// </summary>
    private static IconId GetIndicatorIconId(int coveragePercent)
    {
      if (coveragePercent == 0)
      {
        return DocumentSummaryPrivateThemedIcons.CoverageSummaryNotCovered.Id;
      }

      if (coveragePercent == 100)
      {
        return DocumentSummaryPrivateThemedIcons.CoverageSummarySuccess.Id;
      }

      return DocumentSummaryPrivateThemedIcons.CoverageSummaryPartlySuccess.Id;
    }
  }

  internal static class SimpleCoverageIndicatorTooltipBuilder
  {
    [NotNull]
    public static RichTextBlock BuildTooltip(int coveragePercent)
    {
      // For example, 73 gives "73% covered".
      return new RichTextBlock(new RichText(string.Format("{0}% covered", coveragePercent)));
    }
  }
}
