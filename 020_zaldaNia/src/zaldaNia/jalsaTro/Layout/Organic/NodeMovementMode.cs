namespace zaldaNia.jalsaTro.Layout.Organic
{
  /// <summary>
  /// Specifies how a layout handles fixed nodes.
  /// </summary>
  public enum NodeMovementMode : sbyte
  {
    /// <summary>
    /// Fixed nodes are to be treated as unfixed.
    /// </summary>
    Layout = 0,
    /// <summary>
    /// Fixed nodes are to remain where they are.
    /// </summary>
    Fixed = 1,
    /// <summary>
    /// Fixed nodes are ignored in the layout process.
    /// </summary>
    Ignore = 2
  }
}
