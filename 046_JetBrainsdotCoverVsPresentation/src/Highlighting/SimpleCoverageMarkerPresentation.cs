/*
 * Draws the gutter coverage marker for a group of statements that carry simple covered/uncovered
 * details. The constructor reduces the statements to three values: the covered count, the
 * uncovered count, and whether every range is normal. Those values then drive both the tooltip and
 * the marker's color and shape. DrawMarkerLive paints once and then repaints into the same
 * DrawingVisual whenever the colors provider signals a change or the shaped-markers setting
 * changes, until the lifetime ends.
 */
using JetBrains.Application.UI.PopupLayout;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface.MarkerTooltipBuilders.SimpleCoverage;
using JetBrains.dotCover.Vs.Presentation.Highlighting.MarkerDrawers;
using JetBrains.DataFlow;
using JetBrains.UI.RichText;
using JetBrains.Util.Colors;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting;

public class SimpleCoverageMarkerPresentation : IVsDocumentCoverageMarkerPresentation
{
  /// <summary>
  /// These counts are fixed when the instance is built, so later coverage changes need a new
  /// presentation.
  /// </summary>
  private readonly int myCoveredStatementsCount;
  private readonly int myUncoveredStatementsCount;
  private readonly bool myAllRangesAreNormal;
  private readonly IVsDocumentCoverageMarkupColorsProvider myColorsProvider;
  private readonly ISimpleCoverageMarkerTooltipBuilder myTooltipBuilder;
  private readonly IProperty<bool> myUseShapedMarkers;
  private RichTextBlock myTooltipContent;

  public SimpleCoverageMarkerPresentation(IEnumerable<StatementCoverageInfo<SimpleCoverageDetails>> statementsCoverageInfo, IVsDocumentCoverageMarkupColorsProvider colorsProvider, ISimpleCoverageMarkerTooltipBuilder tooltipBuilder, IProperty<bool> useShapedMarkers)
  {
    myCoveredStatementsCount = 0;
    myUncoveredStatementsCount = 0;
    // Stays true for an empty sequence, which also leaves both counts at zero, so the marker uses
    // the covered highlighter.
    myAllRangesAreNormal = true;

    foreach (var statementCoverageInfo in statementsCoverageInfo)
    {
      if (statementCoverageInfo.CoverageDetails.IsCovered)
        myCoveredStatementsCount++;
      else myUncoveredStatementsCount++;

      if (statementCoverageInfo.StatementInfo.RangeStatus != StatementRangeStatus.Normal)
        myAllRangesAreNormal = false;
    }

    myColorsProvider = colorsProvider;
    myTooltipBuilder = tooltipBuilder;
    myUseShapedMarkers = useShapedMarkers;
  }

  /// <summary>
  /// Built on first access and reused by later reads, so the tooltip reflects the counts taken in
  /// the constructor.
  /// </summary>
  public RichTextBlock TooltipContent =>
    myTooltipContent ?? (myTooltipContent =
      myTooltipBuilder.BuildTooltip(myCoveredStatementsCount, myUncoveredStatementsCount, myAllRangesAreNormal));

  /// <summary>
  /// Does nothing, so this presentation opens no popup.
  /// </summary>
  public void ShowPopupWindow(PopupWindowContextSource popupWindowContextSource, System.Windows.Forms.IWin32Window ownerWindow)
  {
  }

  public void DrawMarkerLive(Lifetime lifetime, DrawingVisual drawingVisual, Rect rect)
  {
    // The subscriptions below fire only on later changes, so the marker has to be painted once
    // here with the current setting.
    DrawMarker(drawingVisual, rect, myUseShapedMarkers.Value);

    myColorsProvider.ColorsChanged.Advise(lifetime, () => DrawMarker(drawingVisual, rect, myUseShapedMarkers.Value));
    // Uses the new value from the change arguments rather than reading the property again.
    myUseShapedMarkers.Change.Advise_NoAcknowledgement(lifetime, args => DrawMarker(drawingVisual, rect, args.New));
  }

  private void DrawMarker(DrawingVisual drawingVisual, Rect rect, bool shapedMarker)
  {
    using (var drawingContext = drawingVisual.RenderOpen())
    {
      // Any uncovered statement selects the uncovered highlighter; for example 3 covered and 1
      // uncovered gives "Uncovered", and 5 covered with 0 uncovered gives "Covered".
      var highlighterId = myUncoveredStatementsCount > 0
                            ? "dotCover Code Marker (Uncovered)"
                            : "dotCover Code Marker (Covered)";

      // The faded color is requested whenever at least one statement range is not normal.
      var markerColor = myColorsProvider.GetColor(highlighterId, !myAllRangesAreNormal);

      // IMPORTANT
      // It is necessary to create a new brush to avoid bugs with visualization (second colorer
      // always has different color compared to others) that caused with freezing brushes
      var newBrush = new SolidColorBrush(markerColor);
      newBrush.Freeze();

      // Fills the whole rectangle with a transparent brush so the visual's content spans the full
      // rect even where the marker shape leaves gaps.
      drawingContext.DrawRectangle(Brushes.Transparent, null, rect);

      // The striped shape is drawn only when shaped markers are on and something is uncovered; a
      // fully covered line is always rectangular.
      if (!shapedMarker || myUncoveredStatementsCount == 0)
        RectangularMarkerDrawer.Draw(drawingContext, newBrush, rect);
      else
        StripedMarkerDrawer.Draw(drawingContext, newBrush, rect);
    }
  }
}
