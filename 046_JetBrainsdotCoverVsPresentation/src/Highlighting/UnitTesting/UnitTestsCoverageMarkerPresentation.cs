/*
 * Represents one gutter coverage marker covering one or more statements that carry unit-test
 * coverage details. The constructor reduces the statements to a few aggregates, such as the fewest
 * covering tests and the most failed tests. Drawing and colour choice rely only on those
 * aggregates and on two live settings. Tooltip text is built lazily and then cached. Clicking the
 * marker opens a viewer that fills a shared collection with covering tests in parallel, one task
 * per statement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface.UnitTesting;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface.MarkerTooltipBuilders.UnitTesting;
using JetBrains.dotCover.Shared.Logging;
using JetBrains.dotCover.Vs.Presentation.Highlighting.MarkerDrawers;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.ViewModels;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.CoveringTestsViewer;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.UnitTesting
{
  public class UnitTestsCoverageMarkerPresentation : IVsDocumentCoverageMarkerPresentation
  {
    [NotNull] private readonly ILogger myLogger;
    [NotNull] private readonly string myDocumentFileName;
    private readonly int myStartLineNumber;
    [NotNull] private readonly IReadOnlyList<StatementCoverageInfo<IUnitTestsCoverageDetails>> myStatementsCoverageInfo;

    [NotNull] private readonly CoveringTestsViewer myCoveringTestsViewer;
    [NotNull] private readonly IVsDocumentCoverageMarkupColorsProvider myColorsProvider;
    [NotNull] private readonly IUnitTestsCoverageMarkerTooltipBuilder myTooltipBuilder;
    [NotNull] private readonly IThreading myThreading;
    [CanBeNull] private RichTextBlock myTooltipContent;

    /// <summary>
    /// Aggregates over all statements, computed once; Min and Max throw on an empty list, so the
    /// statements must be non-empty.
    /// </summary>
    private readonly int myMinTotalTestsCount;
    private readonly int myMaxFailedTestsCount;
    private readonly int myMaxOutdatedTestsCount;
    private readonly bool myAllRangesAreNormal;
    private readonly bool myCoverageInfoOutdated;

    [NotNull] private readonly IProperty<bool> myUseShapedMarkers;
    [NotNull] private readonly IProperty<bool> myConsiderUnitTestResults;

    public UnitTestsCoverageMarkerPresentation(
      [NotNull] string documentFileName,
      int startLineNumber,
      [NotNull] [ItemCanBeNull] IEnumerable<StatementCoverageInfo<IUnitTestsCoverageDetails>> statementsCoverageInfo,
      [NotNull] CoveringTestsViewer coveringTestsViewer,
      [NotNull] IVsDocumentCoverageMarkupColorsProvider colorsProvider,
      [NotNull] IUnitTestsCoverageMarkerTooltipBuilder tooltipBuilder,
      [NotNull] IProperty<bool> useShapedMarkers,
      [NotNull] IProperty<bool> considerUnitTestResults,
      [NotNull] IThreading threading,
      [NotNull] ILogger logger)
    {
      myLogger = logger;
      myDocumentFileName = documentFileName;
      myStartLineNumber = startLineNumber;
      myStatementsCoverageInfo = statementsCoverageInfo.ToList();
      myCoveringTestsViewer = coveringTestsViewer;
      myColorsProvider = colorsProvider;
      myTooltipBuilder = tooltipBuilder;
      myUseShapedMarkers = useShapedMarkers;
      myConsiderUnitTestResults = considerUnitTestResults;
      myThreading = threading;

      // Zero here means at least one statement in the marker has no covering test, so the whole
      // marker counts as uncovered.
      myMinTotalTestsCount = myStatementsCoverageInfo.Min(statement => statement.CoverageDetails.TotalTestsCount);
      myMaxFailedTestsCount = myStatementsCoverageInfo.Max(statement => statement.CoverageDetails.FailedTestsCount);
      myMaxOutdatedTestsCount = myStatementsCoverageInfo.Max(statement => statement.CoverageDetails.OutdatedTestsCount);
      myAllRangesAreNormal = myStatementsCoverageInfo.All(statement => statement.StatementInfo.RangeStatus == StatementRangeStatus.Normal);
      myCoverageInfoOutdated = myStatementsCoverageInfo.Any(statement => statement.CoverageDetails.Outdated);
    }

    /// <summary>
    /// Built on first access and reused; the statements are fixed, so the cached text never goes
    /// stale.
    /// </summary>
    [NotNull]
    public RichTextBlock TooltipContent => myTooltipContent ?? (myTooltipContent = myTooltipBuilder.BuildTooltip(myStatementsCoverageInfo));

    public void ShowPopupWindow([NotNull] PopupWindowContextSource popupWindowContextSource, [NotNull] System.Windows.Forms.IWin32Window ownerWindow)
    {
      if (myStatementsCoverageInfo.IsEmpty())
      {
        return;
      }

      // No popup when no statement has any covering test, since there would be nothing to list.
      if (myStatementsCoverageInfo.All(statement => statement.CoverageDetails.TotalTestsCount == 0))
      {
        return;
      }

      // Label is "Statements" when the marker spans several statements and "Statement" otherwise.
      var info = new CoveredEntityInfo($"Statement{(myStatementsCoverageInfo.Count > 1 ? "s" : null)}", null, myStatementsCoverageInfo.Count > 1);
      myCoveringTestsViewer.ShowCoveringTests(
        info,
        myDocumentFileName,
        myStartLineNumber,
        CollectCoveringTestsAsync,
        ownerWindow,
        popupWindowContextSource);
    }

    [NotNull]
    [Pure]
    private string GetHighlighterId(bool considerUnitTestResults)
    {
      // Uncovered takes priority over test results: a marker where any statement has no tests is
      // uncovered even if other statements have failing tests.
      if (myMinTotalTestsCount == 0)
      {
        return "dotCover Code Marker (Uncovered)";
      }

      if (considerUnitTestResults)
      {
        // For example, covered statements with 0 failed tests give "Covered by Successful Tests",
        // while 2 failures on any statement give "Covered by Failed Tests".
        return myMaxFailedTestsCount <= 0
          ? "dotCover Code Marker (Covered by Successful Tests)"
          : "dotCover Code Marker (Covered by Failed Tests)";
      }

      return "dotCover Code Marker (Covered)";
    }

    [Pure]
    private bool IsFadingNeeded(bool considerUnitTestResults)
    {
      // Fades the colour when any range isn't Normal, when coverage data is outdated, or, when
      // test results count, when some tests are outdated.
      return !myAllRangesAreNormal || myCoverageInfoOutdated || (considerUnitTestResults && myMaxOutdatedTestsCount > 0);
    }

    [NotNull]
    private Task CollectCoveringTestsAsync([NotNull] Lifetime lifetime, [NotNull] ICollection<Pair<IUnitTestElement, IUnitTestSession>> testsSink)
    {
      // One task per statement writes into the same sink concurrently, so each add is locked on
      // the sink.
      Task[] tasks = myStatementsCoverageInfo
        .Select(s => CollectStatementCoveringTestsAsync(lifetime, s.CoverageDetails, testsSink))
        .ToArray();
      // The returned task completes once every per-statement task ends; faults are logged there
      // instead of propagating to the caller.
      return myThreading.Tasks.Factory.ContinueWhenAll(
        tasks,
        allTasks =>
        {
          foreach (Task t in allTasks.Where(t => t.IsFaulted))
          {
            myLogger.LogAggregatedException(t.Exception);
          }
        });
    }

    [NotNull]
    private Task CollectStatementCoveringTestsAsync(
      [NotNull] Lifetime lifetime,
      [NotNull] IUnitTestsCoverageDetails statementCoverageDetails,
      [NotNull] ICollection<Pair<IUnitTestElement, IUnitTestSession>> testsSink)
    {
      return myThreading.Tasks.StartNew(
        lifetime,
        () =>
        {
          IEnumerable<Pair<IUnitTestElement, IUnitTestSession>> coveringTests = statementCoverageDetails.GetCoveringTests();
          lock (testsSink)
          {
            testsSink.AddRange(coveringTests);
          }
        });
    }

    /// <summary>
    /// Draws now, then redraws into the same visual whenever colours or either setting change,
    /// until the lifetime ends.
    /// </summary>
    public void DrawMarkerLive(Lifetime lifetime, DrawingVisual drawingVisual, Rect rect)
    {
      DrawMarker(drawingVisual, rect, myUseShapedMarkers.Value, myConsiderUnitTestResults.Value);

      myColorsProvider.ColorsChanged.Advise(
        lifetime,
        () => DrawMarker(drawingVisual, rect, myUseShapedMarkers.Value, myConsiderUnitTestResults.Value));

      // Uses the new value carried by the change event rather than reading the property.
      myUseShapedMarkers.Change.Advise_NoAcknowledgement(lifetime, args => DrawMarker(drawingVisual, rect, args.New, myConsiderUnitTestResults.Value));

      myConsiderUnitTestResults.Change.Advise_NoAcknowledgement(lifetime, args => DrawMarker(drawingVisual, rect, myUseShapedMarkers.Value, args.New));
    }

    private void DrawMarker([NotNull] DrawingVisual drawingVisual, Rect rect, bool shapedMarker, bool considerUnitTestResults)
    {
      // RenderOpen replaces whatever the visual drew before, so each redraw starts from scratch.
      using (DrawingContext drawingContext = drawingVisual.RenderOpen())
      {
        Color markerColor = myColorsProvider.GetColor(GetHighlighterId(considerUnitTestResults), IsFadingNeeded(considerUnitTestResults));
        var brush = new SolidColorBrush(markerColor);
        brush.Freeze();

        // A transparent fill over the whole rect gives the visual the full rect as its extent,
        // even though the markers drawn below are narrower.
        drawingContext.DrawRectangle(Brushes.Transparent, null, rect);

        if (!shapedMarker)
        {
          RectangularMarkerDrawer.Draw(
            drawingContext,
            brush,
            rect);
          return;
        }

        // With shaped markers: uncovered gives a striped marker, failing tests (when results
        // count) a zig-zag one, and otherwise a solid bar.
        if (myMinTotalTestsCount == 0)
        {
          StripedMarkerDrawer.Draw(
            drawingContext,
            brush,
            rect);
          return;
        }

        if (!considerUnitTestResults || myMaxFailedTestsCount == 0)
        {
          RectangularMarkerDrawer.Draw(
            drawingContext,
            brush,
            rect);
        }
        else
        {
          ZigZagMarkerDrawer.Draw(
            drawingContext,
            brush,
            rect);
        }
      }
    }
  }
}
