/*
 * Builds the indicator tooltip: a coverage line, followed by optional warnings for failed or
 * outdated tests.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.dotCover.Ide.Core;
using JetBrains.UI.RichText;

namespace JetBrains.dotCover.Vs.Presentation.DocumentSummary.UnitTesting
{
    internal static class UnitTestsCoverageIndicatorTooltipBuilder
    {
        /// <summary>
        /// Create tooltip for indicator.
        /// </summary>
        public static RichTextBlock BuildTooltip(int coveragePercent, bool failedTestsFound, bool outdatedTestsFound)
        {
            // The percent is printed as given, without clamping; 75 with failed tests gives "75%
            // covered" followed by "Some tests failed".
            var coverageText = new RichText(string.Format("{0}% covered", coveragePercent));
            var tooltip = new RichTextBlock(coverageText);
            if (failedTestsFound)
                tooltip.Add(new RichText("Some tests failed", TextStyle.Default));
            if (outdatedTestsFound)
                tooltip.Add(new RichText("Some tests outdated", TextStyle.Default));
            return tooltip;
        }
    }

    /// <summary>
    /// Ties this namespace to the dotCover unit testing zone.
    /// </summary>
    [ZoneMarker]
    public class ZoneMarker : IRequire<IDotCoverUnitTestingZone>
    {
    }
}
