namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Determines when an update happens.
  /// </summary>
  public enum UpdateMode
  {
    /// <summary>
    /// Never.
    /// </summary>
    Never,

    /// <summary>
    /// Union.
    /// </summary>
    Union,

    /// <summary>
    /// Always.
    /// </summary>
    Always,
  }
}
