namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// Specifies the connection mode.
  /// </summary>
  public enum ConnectionMode : int
  {
    /// <summary>
    /// The underlying type is int, not sbyte like most enums here. None is 0 and so the default.
    /// </summary>
    None = 0,
    Maximal = 1,
  }
}
