namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// The orientation of an edge segment.
  /// </summary>
  public enum EdgeOrientation
  {
    /// <summary>
    /// No member has the value 0. A default(EdgeOrientation) therefore matches none of these names,
    /// so callers should not rely on an unset field.
    /// </summary>
    Horizontal = 1,
    Vertical = 2,
    /// <summary>
    /// NonOrthogonal covers every segment that is neither horizontal nor vertical.
    /// </summary>
    NonOrthogonal = 3
  }
}
