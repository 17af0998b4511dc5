namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// Specifies how self loops are considered.
  /// </summary>
  public enum SelfLoopConsideration : sbyte
  {
    /// <summary>
    /// Never is 0 and so the default. Values run from 0 to 3.
    /// </summary>
    Never = 0,
    ConsiderForSelfLoops = 1,
    ConsiderForDrawing = 2,
    ConsiderForRouting = 3,
  }
}
