namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Represents an orientation.
  /// </summary>
  public enum Orientation2
  {
    /// <summary>
    /// Horizontal orientation.
    /// </summary>
    Horizontal,
    /// <summary>
    /// Vertical orientation.
    /// </summary>
    Vertical
  }
}
