using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Contains information about the movement of a node.
  /// </summary>
  public class NodeMove : MoveAnchor
  {
    private readonly INode node;

    /// <summary>
    /// Initializes an instance of this class with the given arguments.
    /// </summary>
    /// <param name="node">The moved node.</param>
    /// <param name="moveType">The type of move gesture.</param>
    public NodeMove([NotNull] INode node, PortMovementModes moveType) : this(node, node.Layout.GetLocation(), moveType)
    { }

    /// <summary>
    /// Initializes an instance of this class with the given arguments.
    /// </summary>
    /// <param name="node">The moved node.</param>
    /// <param name="originalLocation">The original location before the move gesture.</param>
    /// <param name="moveType">The type of move gesture.</param>
    public NodeMove([NotNull] INode node, PointD originalLocation, PortMovementModes moveType)
      : base(originalLocation, moveType)
    {
      this.node = node;
    }

    /// <summary>
    /// Gets the moved node.
    /// </summary>
    public INode Node
    {
      get
      {
        return node;
      }
    }

    /// <summary>
    /// Gets the current location of the node.
    /// </summary>
    public override IPoint CurrentLocation
    {
      // This returns the live layout rather than a copy, so it follows the node as it moves, while
      // OriginalLocation stays fixed.
      get
      {
        return node.Layout;
      }
    }
  }

  /// <summary>
  /// Contains information about the movement of a port.
  /// </summary>
  public class PortMove : MoveAnchor
  {
    private readonly IPort port;

    /// <summary>
    /// Initializes a new instance of this class using the given arguments.
    /// </summary>
    /// <param name="port">The moved port.</param>
    /// <param name="originalLocation">The original location before the move gesture.</param>
    /// <param name="moveType">The type of move gesture.</param>
    public PortMove([NotNull] IPort port, PointD originalLocation, PortMovementModes moveType)
      : base(originalLocation, moveType)
    {
      this.port = port;
    }

    /// <summary>
    /// Initializes a new instance of this class using the given arguments.
    /// </summary>
    /// <param name="port">The moved port.</param>
    /// <param name="moveType">The type of move gesture.</param>
    public PortMove([NotNull] IPort port, PortMovementModes moveType) : this(port, port.Location.ToPointD(), moveType)
    { }

    /// <summary>
    /// Gets the moved port
    /// </summary>
    public IPort Port
    {
      get
      {
        return port;
      }
    }

    /// <summary>
    /// Gets the current location of the port.
    /// </summary>
    public override IPoint CurrentLocation
    {
      // This is the live port location, not a snapshot.
      get
      {
        return port.Location;
      }
    }
  }

  /// <summary>
  /// Contains information about the movement of an edge end.
  /// </summary>
  public class EdgeEndMove : MoveAnchor
  {
    private readonly IEdge edge;
    private readonly bool sourceEnd;
    private readonly IPoint currentLocation;

    /// <summary>
    /// Initializes a new instance of this class using the given arguments.
    /// </summary>
    /// <param name="edge">The edge whose end was moved.</param>
    /// <param name="sourceEnd">Specifies whether this is the source end or the target end of the edge.</param>
    /// <param name="originalLocation">The original location before the move gesture.</param>
    /// <param name="moveType">The type of move gesture.</param>
    /// <param name="location">The current new location.</param>
    public EdgeEndMove([NotNull] IEdge edge, bool sourceEnd, PointD originalLocation, PortMovementModes moveType, [NotNull] IPoint location)
      : base(originalLocation, moveType)
    {
      this.edge = edge;
      this.sourceEnd = sourceEnd;
      currentLocation = location;
    }

    /// <summary>
    /// Gets the moved edge.
    /// </summary>
    public IEdge Edge
    {
      get
      {
        return edge;
      }
    }

    /// <summary>
    /// Gets whether this is the source end or the target end of the edge.
    /// </summary>
    /// <remarks>
    /// Returns <see langword="true"/> if the start of the edge was moved, <see langword="false"/> if
    /// the end was moved.
    /// </remarks>
    public bool SourceEnd
    {
      get
      {
        return sourceEnd;
      }
    }

    /// <summary>
    /// Gets the current location of the given edge end.
    /// </summary>
    public override IPoint CurrentLocation
    {
      // Unlike the node and port moves, this point is not read from the edge; it is whatever point
      // the caller passed in.
      get
      {
        return currentLocation;
      }
    }
  }
}
