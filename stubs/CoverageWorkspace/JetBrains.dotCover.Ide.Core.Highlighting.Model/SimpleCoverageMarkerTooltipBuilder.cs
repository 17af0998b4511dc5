// Stand-in for the coverage tool's tooltip of a marker of a line's coverage from a snapshot of a run: whether the line is
// covered, partly or not, with a note when the document was edited since.
using JetBrains.Application;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface.MarkerTooltipBuilders.SimpleCoverage;
using JetBrains.UI.RichText;

namespace JetBrains.dotCover.Ide.Core.Highlighting.Model
{
  [ShellComponent]
  public sealed class SimpleCoverageMarkerTooltipBuilder : ISimpleCoverageMarkerTooltipBuilder
  {
    public RichTextBlock BuildTooltip(int coveredStatementsCount, int uncoveredStatementsCount, bool allRangesAreNormal)
    {
      var tooltip = new RichTextBlock();
      tooltip.Add(uncoveredStatementsCount == 0 ? "Covered" :
        coveredStatementsCount == 0 ? "Not covered" :
        $"Partially covered: {coveredStatementsCount} of {coveredStatementsCount + uncoveredStatementsCount} statements");
      if (!allRangesAreNormal)
        tooltip.Add("The document has been changed since the coverage analysis");
      return tooltip;
    }
  }
}
