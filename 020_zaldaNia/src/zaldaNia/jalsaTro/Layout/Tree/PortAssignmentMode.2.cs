namespace zaldaNia.jalsaTro.Layout.Tree
{
  /// <summary>
  /// Specifies different port assignment strategies for the tree layout algorithms.
  /// </summary>
  public enum PortAssignmentMode : sbyte
  {
    /// <summary>
    /// Ports are assigned according to the port constraints.
    /// </summary>
    PortConstraint = 1,

    /// <summary>
    /// Ports are distributed over the north side of the node.
    /// </summary>
    DistributedNorth = 2,
    /// <summary>
    /// Ports are distributed over the south side of the node.
    /// </summary>
    DistributedSouth = 3,
    /// <summary>
    /// Ports are distributed over the east side of the node.
    /// </summary>
    DistributedEast = 4,
    /// <summary>
    /// Ports are distributed over the west side of the node.
    /// </summary>
    DistributedWest = 5,
    /// <summary>
    /// No port assignment.
    /// </summary>
    None = 0
  }
}
