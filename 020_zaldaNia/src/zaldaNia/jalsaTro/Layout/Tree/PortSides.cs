namespace zaldaNia.jalsaTro.Layout.Tree
{
  /// <summary>
  /// Specifies the sides of a node.
  /// </summary>
  public enum PortSides : sbyte
  {
    /// <summary>
    /// Each side is its own bit, so sides can be combined with |. All four together give 15.
    /// </summary>
    North = 1,
    East = 2,
    South = 4,
    West = 8,
  }
}
