namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Sort of strictness when comparing values.
  /// </summary>
  public enum IntervalBound : sbyte
  {
    /// <summary>
    /// Strictness regarding minimum values.
    /// </summary>
    Min = -1,
    /// <summary>
    /// Strictness regarding maximum values.
    /// </summary>
    Max = 1,
    /// <summary>
    /// No strictness.
    /// </summary>
    Any = 0
  };
}
