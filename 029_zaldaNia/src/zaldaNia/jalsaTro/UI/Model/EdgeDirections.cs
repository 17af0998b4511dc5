namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The directions of adjacent edges.
  /// </summary>
  [System.Flags]
  public enum EdgeDirections
  {
    /// <summary>
    /// No edges.
    /// </summary>
    None = 0,
    /// <summary>
    /// Incoming edges.
    /// </summary>
    Incoming = 1,
    /// <summary>
    /// Outgoing edges.
    /// </summary>
    Outgoing = 2,
    /// <summary>
    /// All edges.
    /// </summary>
    All = Incoming | Outgoing,
  }
}
