namespace zaldaNia.jalsaTro.Layout.Labeling
{
  /// <summary>
  /// Specifies which overlaps are avoided when placing labels.
  /// </summary>
  public enum OverlapAvoidance : sbyte {
    /// <summary>
    /// Use a balanced layout of all objects as resulting graph.
    /// </summary>
    Balanced = 0,
    /// <summary>
    /// Only node-label conflicts are recognized.
    /// </summary>
    NodeOverlap = 1, 
    /// <summary>
    /// Only label-label conflicts are recognized.
    /// </summary>
    LabelOverlap = 2, 
    /// <summary>
    /// Only edge-label conflicts are recognized.
    /// </summary>
    EdgeOverlap = 3,
    /// <summary>
    /// No overlaps are avoided.
    /// </summary>
    None = 4
  };
}
