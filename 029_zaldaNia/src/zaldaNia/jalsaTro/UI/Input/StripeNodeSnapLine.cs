namespace zaldaNia.jalsaTro.UI.Input
{
  using System.Windows;
  using Support.Annotations;
  using zaldaNia.Canvas.Geometry.Structs;
  using zaldaNia.jalsaTro.UI.Model;

  /// <summary>
  /// Snap line for the boundary between two nodes, such as the gap between neighbours, keeping both
  /// nodes for later use.
  /// </summary>
  public class TwoNodeSnapLine : SnapLine
  {
    private readonly INode firstNode;

    private readonly INode secondNode;

    /// <summary>
    /// Create a new instance that defines a boundary between two nodes
    /// </summary>
    /// <param name="firstNode">The first node (to the top/in the left)</param>
    /// <param name="secondNode">The second node (to the bottom/in the right)</param>
    /// <param name="orientation">The orientation of the snap line</param>
    /// <param name="snapType">The type of the snap line</param>
    /// <param name="resourceKey">The visualization of this snap line</param>
    /// <param name="coordinates">The position in layout (world) coordinates</param>
    /// <param name="tag">Custom data associated with this snap line</param>
    /// <param name="weight">The priority of this line (the higher the more likely it is to be used)</param>
    public TwoNodeSnapLine(INode firstNode, INode secondNode, Orientation2 orientation, Alignment snapType, ResourceKey resourceKey, PointD coordinates, object tag, double weight)
      : base(orientation, snapType, resourceKey, coordinates, tag, weight)
    {
      // Both nodes are stored as given; the order sets which side each lies on, the first above or
      // to the left.
      this.firstNode = firstNode;
      this.secondNode = secondNode;
    }

    /// <summary>
    /// Create a new instance that defines a boundary between two nodes
    /// </summary>
    /// <param name="firstNode">The first node (to the top/in the left)</param>
    /// <param name="secondNode">The second node (to the bottom/in the right)</param>
    /// <param name="orientation">The orientation of the snap line</param>
    /// <param name="snapType">The type of the snap line</param>
    /// <param name="resourceKey">The visualization of this snap line</param>
    /// <param name="coordinates">The position in layout (world) coordinates</param>
    /// <param name="from">Left extent of the snap line</param>
    /// <param name="to">Right extent of the snap line</param>
    /// <param name="tag">Custom data associated with this snap line</param>
    /// <param name="weight">The priority of this line (the higher the more likely it is to be used)</param>
    public TwoNodeSnapLine([NotNull] INode firstNode, [NotNull] INode secondNode, Orientation2 orientation, Alignment snapType, [NotNull] ResourceKey resourceKey, PointD coordinates, double from, double to, [CanBeNull] object tag, double weight)
      : base(orientation, snapType, resourceKey, coordinates, from, to, tag, weight)
    {
      // Same as the other constructor, but the extent along the line is limited to the from and to
      // values.
      this.firstNode = firstNode;
      this.secondNode = secondNode;
    }

    /// <summary>
    /// Gets the first of the two nodes.
    /// </summary>
    /// <returns>
    /// the first node
    /// </returns>
    [NotNull]
    public INode FirstNode
    {
      get { return firstNode; }
    }

    /// <summary>
    /// Gets the second of the two nodes.
    /// </summary>
    /// <returns>
    /// the second node
    /// </returns>
    [NotNull]
    public INode SecondNode
    {
      get { return secondNode; }
    }
  }

  /// <summary>
  /// Snap line bound to a single node, for example one of its borders or its centre, so the node
  /// can be found again when the line is used.
  /// </summary>
  public class NodeSnapLine : SnapLine
  {
    private readonly INode node;

    /// <summary>
    /// Create a new instance that is connected to a node.
    /// </summary>
    /// <param name="node">The node this snap line is connected to</param>
    /// <param name="orientation">The orientation of the snap line</param>
    /// <param name="snapType">The type of the snap line</param>
    /// <param name="resourceKey">The visualization of this snap line</param>
    /// <param name="coordinates">The position in layout (world) coordinates</param>
    /// <param name="tag">Custom data associated with this snap line</param>
    /// <param name="weight">The priority of this line (the higher the more likely it is to be used)</param>
    public NodeSnapLine([NotNull] INode node, Orientation2 orientation, Alignment snapType, [NotNull] ResourceKey resourceKey, PointD coordinates, [CanBeNull] object tag, double weight)
      : base(orientation, snapType, resourceKey, coordinates, tag, weight)
    {
      // The node is stored as given; this constructor leaves the extent of the line to the base
      // class.
      this.node = node;
    }

    /// <summary>
    /// Create a new instance that is connected to a node.
    /// </summary>
    /// <param name="node">The node this snap line is connected to</param>
    /// <param name="orientation">The orientation of the snap line</param>
    /// <param name="snapType">The type of the snap line</param>
    /// <param name="resourceKey">The visualization of this snap line</param>
    /// <param name="coordinates">The position in layout (world) coordinates</param>
    /// <param name="from">Left extent of the snap line</param>
    /// <param name="to">Right extent of the snap line</param>
    /// <param name="tag">Custom data associated with this snap line</param>
    /// <param name="weight">The priority of this line (the higher the more likely it is to be used)</param>
    public NodeSnapLine([NotNull] INode node, Orientation2 orientation, Alignment snapType, [NotNull] ResourceKey resourceKey, PointD coordinates, double from, double to, [CanBeNull] object tag, double weight)
      : base(orientation, snapType, resourceKey, coordinates, from, to, tag, weight)
    {
      // Stores the node for the constructor that limits the line to the from and to values.
      this.node = node;
    }

    /// <summary>
    /// Gets the node that this snap line is connected to.
    /// </summary>
    /// <returns>
    /// the node
    /// </returns>
    [NotNull]
    public INode Node
    {
      get { return node; }
    }
  }
}
