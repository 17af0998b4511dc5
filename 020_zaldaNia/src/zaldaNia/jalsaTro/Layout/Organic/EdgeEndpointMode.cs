namespace zaldaNia.jalsaTro.Layout.Organic
{
  /// <summary>
  /// Specifies where edges end at their nodes.
  /// </summary>
  public enum EdgeEndpointMode : sbyte
  {
    /// <summary>
    /// Use the bounding box of a node to determine intersections.
    /// </summary>
    IntersectionBox = 0,
    /// <summary>
    /// Use the center of a node.
    /// </summary>
    NodeCenter = 1,
    /// <summary>
    /// Prefer less movement.
    /// </summary>
    LessMovement = 2
  }
}
