/*
 * Builds a presentation for coverage that carries unit test results. It accepts a list only when
 * every entry is IUnitTestsCoverageDetails. It scans for failed tests, outdated tests and outdated
 * code, which select the icon, tooltip and fading. Failure icons are used only while the "consider
 * unit test results" setting is on. Changing that setting fires PresentationChanged, so the
 * indicator regroups and rebuilds its presentation.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface.UnitTesting;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface;
using JetBrains.dotCover.Vs.Presentation.Resources;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.DocumentSummary.UnitTesting
{
  [ShellComponent]
  internal class UnitTestsCoverageIndicatorPresentationFactory : IDocumentCoverageErrorStripeIndicatorPresentationFactory
  {
    /// <summary>
    /// Live value of the setting that lets test failures turn icons into fail icons.
    /// </summary>
    private readonly IProperty<bool> myConsiderUnitTestResults;

    public UnitTestsCoverageIndicatorPresentationFactory(Lifetime lifetime, ISettingsStore settingsStore)
    {
      IContextBoundSettingsStoreLive settingsStoreLive =
        settingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide);

      myConsiderUnitTestResults = settingsStoreLive
        .GetValueProperty(lifetime,
          (HighlightingSettings s) => s.ConsiderUnitTestResultsInHighlightingColors);

      PresentationChanged =
        new SimpleSignal(lifetime, "UnitTestsCoverageIndicatorPresentationFactory.PresentationChanged");

      // Any change of the setting is forwarded as PresentationChanged so open indicators rebuild.
      myConsiderUnitTestResults.Change.FlowInto(lifetime, PresentationChanged);
    }

    public bool TryCreatePresentation(int coveragePercent,
      IReadOnlyList<IStatementCoverageDetails> coverageDetails,
      out IDocumentCoverageErrorStripeIndicatorPresentation presentation)
    {
      presentation = null;

      if (coverageDetails.IsEmpty())
        return false;

      bool failedTestsFound = false;
      bool outdatedTestsFound = false;
      bool outdatedCodeFound = false;

      foreach (IStatementCoverageDetails details in coverageDetails)
      {
        // One entry of another type declines the whole list, leaving it to another factory.
        if (!(details is IUnitTestsCoverageDetails utDetails))
          return false;

        if (utDetails.FailedTestsCount > 0)
          failedTestsFound = true;

        if (utDetails.OutdatedTestsCount > 0)
          outdatedTestsFound = true;

        if (utDetails.Outdated)
          outdatedCodeFound = true;

        // Once all three flags are set, further entries cannot change the result, so the scan
        // stops early.
        if (failedTestsFound && outdatedTestsFound && outdatedCodeFound)
          break;
      }

      var iconId = GetIndicatorIconId(coveragePercent, failedTestsFound);

      // Outdated code is not passed to the tooltip; it only affects fading below.
      var tooltipContent = UnitTestsCoverageIndicatorTooltipBuilder.BuildTooltip(coveragePercent,
        failedTestsFound, outdatedTestsFound);

      // Outdated tests or outdated code dim the icon to half opacity.
      presentation = new IndicatorPresentation(tooltipContent, "DocumentCoverageErrorStripeIndicator.UnitTesting.Popup", iconId,
        outdatedTestsFound || outdatedCodeFound);

      return true;
    }

    public ISimpleSignal PresentationChanged { get; }

    /// <summary>
    /// Failures only change the icon while the setting is on. For example, 100% with a failed test
    /// gives Fail with the setting on and Success with it off; 40% gives PartlyFail or
    /// PartlySuccess the same way; 0% is always NotCovered.
    /// </summary>
    private IconId GetIndicatorIconId(int coveragePercent, bool failedTestsFound)
    {
      if (coveragePercent == 0)
      {
        return DocumentSummaryPrivateThemedIcons.CoverageSummaryNotCovered.Id;
      }

      if (coveragePercent == 100)
      {
        if (!failedTestsFound || !myConsiderUnitTestResults.Value)
          return DocumentSummaryPrivateThemedIcons.CoverageSummarySuccess.Id;

        return DocumentSummaryPrivateThemedIcons.CoverageSummaryFail.Id;
      }

      if (!failedTestsFound || !myConsiderUnitTestResults.Value)
        return DocumentSummaryPrivateThemedIcons.CoverageSummaryPartlySuccess.Id;

      return DocumentSummaryPrivateThemedIcons.CoverageSummaryPartlyFail.Id;
    }
  }
}
