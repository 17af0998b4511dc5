namespace zaldaNia.jalsaTro.Layout.Partial
{
  /// <summary>
  /// Specifies a sequencing strategy.
  /// </summary>
  public enum SequenceStrategy : sbyte
  {
    /// <summary>
    /// Nodes are placed according to their barycenter.
    /// </summary>
    Barycenter = 2,
    /// <summary>
    /// Keep the order from the input graph.
    /// </summary>
    FromSketch = 3,
  }

}
