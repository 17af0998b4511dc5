using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Router
{
  /// <summary>
  /// Specifies which edges should be routed.
  /// </summary>
  public enum EdgeRoutingScope : sbyte
  {
    /// <summary>
    /// All edges in the graph are considered for routing.
    /// </summary>
    RouteAllEdges = 0,

    /// <summary>
    /// Only selected edges are considered for routing.
    /// </summary>
    RouteSelectedEdges = 2,

    /// <summary>
    /// Only edges connected to a selected node are considered for routing.
    /// </summary>
    RouteEdgesAtSelectedNodes = 4,
  }

  /// <summary>
  /// Specifies the axes that are considered.
  /// </summary>
  public enum RoutingAxes : sbyte
  {
    /// <summary>
    /// No axis.
    /// </summary>
    None = 0,
    /// <summary>
    /// The vertical axis.
    /// </summary>
    Vertical = 1,
    /// <summary>
    /// The horizontal axis.
    /// </summary>
    Horizontal = 2,
    /// <summary>
    /// Both, vertical and horizontal axis.
    /// </summary>
    Both = 3
  }
}
