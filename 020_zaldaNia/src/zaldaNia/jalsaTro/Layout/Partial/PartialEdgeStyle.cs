namespace zaldaNia.jalsaTro.Layout.Partial
{
  /// <summary>
  /// Specifies a routing style for edges.
  /// </summary>
  public enum PartialEdgeStyle : sbyte
  {
    /// <summary>
    /// Routing style for orthogonal edge routing.
    /// </summary>
    Orthogonal = 0,
    /// <summary>
    /// Routing style for straight-line edge routing.
    /// </summary>
    Straightline = 1,
    /// <summary>
    /// Routing style automatically chosen.
    /// </summary>
    Automatic = 2,
    /// <summary>
    /// Routing style for organic edge routing.
    /// </summary>
    Organic = 3,
    /// <summary>
    /// Routing style for octilinear edge routing.
    /// </summary>
    Octilinear = 4
  }

}
