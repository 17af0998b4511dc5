/*
 * A marker drawing visual rendered with aliased edges, so marker shapes keep hard pixel edges.
 */
using System.Windows.Media;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.Views
{
  internal class VsDocumentCoverageMarkerVisual : DrawingVisual
  {
    public VsDocumentCoverageMarkerVisual()
    {
      RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);
    }
  }
}
