namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// The directions in which the navigation can move.
  /// </summary>
  public enum NavigationDirection
  {
    /// <summary>
    /// None is 0, so a default-initialized NavigationDirection means no movement.
    /// </summary>
    None = 0,
    /// <summary>
    /// The numeric values are explicit. Keep them stable if anything stores or compares them as
    /// integers.
    /// </summary>
    Left = 1,
    Right = 2,
    Up = 3,
    Down = 4,
    /// <summary>
    /// Parent and Child move through the hierarchy instead of moving spatially.
    /// </summary>
    Parent = 5,
    Child = 6
  }
}
