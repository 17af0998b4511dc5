/*
 * Marker tag named after the covered-statement format definition, so tagged text takes that
 * format.
 */
using Microsoft.VisualStudio.Text.Tagging;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.CoveringTestsViewer
{
  internal class VsCoveredStatementTag : TextMarkerTag
  {
    public VsCoveredStatementTag()
      : base(VsCoveredStatementFormatDefinition.Name)
    {
    }
  }
}
