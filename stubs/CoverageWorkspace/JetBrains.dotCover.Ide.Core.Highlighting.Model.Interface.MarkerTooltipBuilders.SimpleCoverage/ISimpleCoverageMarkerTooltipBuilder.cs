// Stand-in for the coverage tool's tooltip of a marker of a line's coverage from a snapshot of a run.
using JetBrains.UI.RichText;

namespace JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface.MarkerTooltipBuilders.SimpleCoverage
{
  public interface ISimpleCoverageMarkerTooltipBuilder
  {
    /// <summary>The tooltip of a line with the statements covered and not; allRangesAreNormal is false when the document
    /// was edited since.</summary>
    RichTextBlock BuildTooltip(int coveredStatementsCount, int uncoveredStatementsCount, bool allRangesAreNormal);
  }
}
