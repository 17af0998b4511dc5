/*
 * Solution-wide factory that turns a line's statements into a unit-test coverage marker
 * presentation when at least one of them carries unit-test coverage details. It binds the two
 * highlighting settings live, application-wide, once. All presentations it creates share those
 * property objects, so one settings change redraws every live marker.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface.UnitTesting;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface.MarkerTooltipBuilders.UnitTesting;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.CoveringTestsViewer;
using JetBrains.ProjectModel;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.UnitTesting
{
  [SolutionComponent]
  public class UnitTestsCoverageMarkerPresentationFactory : IVsDocumentCoverageMarkerPresentationFactory
  {
    private readonly ILogger myLogger;
    private readonly CoveringTestsViewer myCoveringTestsViewer;
    private readonly IVsDocumentCoverageMarkupColorsProvider myColorsProvider;
    private readonly IUnitTestsCoverageMarkerTooltipBuilder myTooltipBuilder;
    private readonly IThreading myThreading;

    private readonly IProperty<bool> myUseShapedMarkers;
    private readonly IProperty<bool> myConsiderUnitTestResults;

    public UnitTestsCoverageMarkerPresentationFactory(
      Lifetime lifetime,
      CoveringTestsViewer coveringTestsViewer,
      IVsDocumentCoverageMarkupColorsProvider colorsProvider,
      IUnitTestsCoverageMarkerTooltipBuilder tooltipBuilder,
      ISettingsStore settingsStore,
      IThreading threading)
    {
      // The logger is named after the presentation type, since the presentations do the logging.
      myLogger = Logger.GetLogger(typeof(UnitTestsCoverageMarkerPresentation));
      myCoveringTestsViewer = coveringTestsViewer;
      myColorsProvider = colorsProvider;
      myTooltipBuilder = tooltipBuilder;
      myThreading = threading;

      // Live binding keeps both properties updated from settings for the factory's lifetime.
      IContextBoundSettingsStoreLive highlightingStore =
        settingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide);
      myUseShapedMarkers = highlightingStore.GetValueProperty(lifetime, (HighlightingSettings key) => key.UseShapedMarkers);
      myConsiderUnitTestResults = highlightingStore.GetValueProperty(lifetime, (HighlightingSettings key) => key.ConsiderUnitTestResultsInHighlightingColors);
    }

    public bool TryCreatePresentation(string documentFileName, int lineNumber, IEnumerable<StatementCoverageInfo> statementsCoverageInfo, out IVsDocumentCoverageMarkerPresentation presentation)
    {
      presentation = null;

      // Statements whose details aren't unit-test details cast to null and are dropped.
      List<StatementCoverageInfo<IUnitTestsCoverageDetails>> unitTestsStatementsInfo = statementsCoverageInfo
        .SelectNotNull(info => info.TryCastCoverageDetails<IUnitTestsCoverageDetails>())
        .ToList();
      // An empty list would make the presentation's Min and Max throw, so no presentation is made
      // and the out value stays null.
      if (unitTestsStatementsInfo.IsEmpty())
      {
        return false;
      }

      presentation = new UnitTestsCoverageMarkerPresentation(
        documentFileName,
        lineNumber,
        unitTestsStatementsInfo,
        myCoveringTestsViewer,
        myColorsProvider,
        myTooltipBuilder,
        myUseShapedMarkers,
        myConsiderUnitTestResults,
        myThreading,
        myLogger);
      return true;
    }
  }
}
