using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout.Tree;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Tree
{
  /// <summary>
  /// Interface for algorithms that arrange the subtree of a local root.
  /// </summary>
  public interface ITreeNodeLayouter
  { 
    /// <summary>
    /// Layout given subtree. 
    /// </summary>
    /// <param name="localRoot">root of subtree to be layouted</param>
    /// <param name="connectorMap">mapping that associates nodes and connectorDirections with edges, null if no connectors should be layouted</param>
    void ArrangeLocalRoot(Node localRoot, miprbngi connectorMap);

    /// <summary>
    /// Computes the layout of the subtree of the given local root.
    /// </summary>
    kssdotggjmpamerpims.ibktjgfqsdho ComputeConnectorLayout(IDataHolderReader nodeShapeProvider, IDataHolderReader subtreeShapeProvider, LayoutGraph graph, Node localRoot, ConnectorDirection parentConnectorDirection);

    /// <summary>
    /// Creates a configurator for the given root.
    /// </summary>
    ITreeLayoutConfigurator CreateConfigurator(kssdotggjmpamerpims layouter, LayoutGraph graph, Node currentRoot);
  }


  /// <summary>
  /// Specifies the direction where a connector is bound to a node.
  /// </summary>
  public enum ConnectorDirection : sbyte
  {
    /// <summary>
    /// No connector should be routed. Neither in nor out connector.
    /// </summary>
    None = -2,

    /// <summary>
    /// Contradictory to <see cref="ConnectorDirection.None"/> this value indicates 
    /// that a connector point is needed. The actual direction is to be determined by the layouter.
    /// </summary>
    Any = -1,

    /// <summary>
    /// Indicates that a connector emanates from the node's north side.
    /// </summary>
    North = 0,

    /// <summary>
    /// Indicates that a connector emanates from the node's east side.
    /// </summary>
    East = 1,

    /// <summary>
    /// Indicates that a connector emanates from the node's south side.
    /// </summary>
    South = 2,

    /// <summary>
    /// Indicates that a connector emanates from the node's west side.
    /// </summary>
    West = 3
  }



  /// <summary>
  /// Specifies a cardinal direction.
  /// </summary>
  public enum CardinalDirection : int
  {
    /// <summary>
    /// Indicates north.
    /// </summary>
    North = 0,
    /// <summary>
    /// Indicates east.
    /// </summary>
    East = 1,
    /// <summary>
    /// Indicates south.
    /// </summary>
    South = 2,
    /// <summary>
    /// Indicates west.
    /// </summary>
    West = 3
  }
}
