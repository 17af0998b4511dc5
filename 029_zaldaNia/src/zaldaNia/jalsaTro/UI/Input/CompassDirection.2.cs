namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Enumerates the compass directions.
  /// </summary>
  public enum CompassDirection
  {
    /// <summary>
    /// North
    /// </summary>
    North = 0,
    /// <summary>
    /// East
    /// </summary>
    East = 1,
    /// <summary>
    /// South
    /// </summary>
    South = 2,
    /// <summary>
    /// West
    /// </summary>
    West = 3
  }
}
