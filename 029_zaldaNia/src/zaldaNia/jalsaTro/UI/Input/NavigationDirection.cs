namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Represents a direction that is used by some of the input mode classes.
  /// </summary>
  public enum NavigationDirection
  {
    /// <summary>
    /// Indicates that no direction is specified.
    /// </summary>
    None,

    /// <summary>
    /// Indicates that an object is either located to the left or transitions from the left.
    /// </summary>
    Left,
    
    /// <summary>
    /// Indicates that an object is either located to the right or transitions from the right.
    /// </summary>
    Right,

    /// <summary>
    /// Indicates that an object is either located above or transitions from above.
    /// </summary>
    Up,

    /// <summary>
    /// Indicates that an object is either located below or transitions from below.
    /// </summary>
    Down,

    /// <summary>
    /// Indicates the parent in a hierarchy.
    /// </summary>
    Parent,

    /// <summary>
    /// Indicates a child in a hierarchy.
    /// </summary>
    Child
  }
}
