/*
 * Solution-wide factory for simple coverage markers. Every presentation it creates shares one
 * colors provider, one tooltip builder and one live UseShapedMarkers property.
 * TryCreatePresentation keeps only statements whose details cast to SimpleCoverageDetails and
 * creates nothing when none remain.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface.MarkerTooltipBuilders.SimpleCoverage;
using JetBrains.ProjectModel;
using JetBrains.Application.Settings;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting;

[SolutionComponent]
public class SimpleCoverageMarkerPresentationFactory : IVsDocumentCoverageMarkerPresentationFactory
{
  private readonly IVsDocumentCoverageMarkupColorsProvider myColorsProvider;
  private readonly ISimpleCoverageMarkerTooltipBuilder myTooltipBuilder;
  private readonly IProperty<bool> myUseShapedMarkers;

  public SimpleCoverageMarkerPresentationFactory(Lifetime lifetime, IVsDocumentCoverageMarkupColorsProvider colorsProvider, ISimpleCoverageMarkerTooltipBuilder tooltipBuilder,
    ISettingsStore settingsStore)
  {
    myColorsProvider = colorsProvider;
    myTooltipBuilder = tooltipBuilder;

    // A live binding tied to the lifetime keeps the setting property current, so presentations
    // redraw when the user changes it.
    var settingsKey = settingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide);

    myUseShapedMarkers = settingsKey.GetValueProperty(lifetime, (HighlightingSettings s) => s.UseShapedMarkers);
  }

  public bool TryCreatePresentation(string documentFileName, int lineNumber, IEnumerable<StatementCoverageInfo> statementsCoverageInfo, out IVsDocumentCoverageMarkerPresentation presentation)
  {
    presentation = null;

    // SelectNotNull drops statements whose details are not simple coverage details, and ToList
    // enumerates the input once for both the empty check and the presentation's constructor.
    var coverageInfos =
      statementsCoverageInfo.SelectNotNull(info => info.TryCastCoverageDetails<SimpleCoverageDetails>()).ToList();

    // Returns false with presentation left null when no statement has simple details.
    if (coverageInfos.IsEmpty())
      return false;

    presentation = new SimpleCoverageMarkerPresentation(coverageInfos, myColorsProvider, myTooltipBuilder, myUseShapedMarkers);

    return true;
  }
}
