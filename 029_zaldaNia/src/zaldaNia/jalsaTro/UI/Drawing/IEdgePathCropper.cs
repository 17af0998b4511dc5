using zaldaNia.Canvas.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Crops an edge's path at one of its ends, where the port (and the arrow drawn there) lies.
  /// A port offers it through its lookup; the edge renderers crop both ends with it.
  /// </summary>
  public interface IEdgePathCropper
  {
    /// <summary>
    /// Crops <paramref name="edgePath"/> at the source end (<paramref name="atSource"/> true) or at the
    /// target end, making room for <paramref name="arrow"/>; the cropped path is handed back in its place.
    /// </summary>
    void CropEdgePath(IEdge edge, bool atSource, IArrowStyle arrow, ref GeometryPath edgePath);
  }
}
