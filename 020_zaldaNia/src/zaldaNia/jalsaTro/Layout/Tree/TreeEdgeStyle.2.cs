namespace zaldaNia.jalsaTro.Layout.Tree
{
  /// <summary>
  /// Specifies the style of the tree edges.
  /// </summary>
  public enum TreeEdgeStyle : sbyte
  {
    /// <summary>
    /// Values start at 1, so the default 0 names no member.
    /// </summary>
    Fork = 1,
    ForkAtRoot = 2,
    Straight = 3,
    PolyLine = 4,
  }
}
