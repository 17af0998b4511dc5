namespace zaldaNia.jalsaTro.Layout.Tree
{
  /// <summary>
  /// Specifies the placement of a bus.
  /// </summary>
  public enum BusPlacement : sbyte
  {
    /// <summary>
    /// Values run from 0 to 7. LeadingOffset is 0 and so the default.
    /// </summary>
    LeadingOffset = 0,
    Leading = 1,
    Center = 2,
    Median = 3,
    Trailing = 4,
    TrailingOffset = 5,
    TrailingOnBus = 6,
    LeadingOnBus = 7,
  }
}
