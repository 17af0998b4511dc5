using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// The locator of an edge's segments that finds no place for a bend: an edge that gives it creates
  /// no bends (the edge creation compares with it).
  /// </summary>
  internal static class BendCreators
  {
    internal static readonly IEdgeSegmentLocator NoBends = new NoBendsLocator();

    private sealed class NoBendsLocator : IEdgeSegmentLocator
    {
      public int GetInsertionIndex(IInputModeContext context, IGraph graph, IEdge edge, PointD location)
      {
        return -1;
      }
    }
  }
}
