namespace zaldaNia.jalsaTro.GraphML.Writer {
  /// <summary>
  /// The precedence of write steps.
  /// </summary>
  public enum WritePrecedence {
    /// <summary>Before the children.</summary>
    BeforeChildren = -10,
    /// <summary>Default.</summary>
    Default = 0,
    /// <summary>After the children.</summary>
    AfterChildren = 10
  }
}
