namespace zaldaNia.jalsaTro.GraphML.Writer {

  /// <summary>
  /// The order in which writers run.
  /// </summary>
  public enum WriterPrecedence {
    /// <summary>
    /// Lower values run first; BeforeChildren runs ahead of Default.
    /// </summary>
    BeforeChildren = -10,
    Default = 0,
    AfterChildren = 10
  }
}
