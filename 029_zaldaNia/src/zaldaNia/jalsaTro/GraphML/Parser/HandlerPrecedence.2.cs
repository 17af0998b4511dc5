namespace zaldaNia.jalsaTro.GraphML.Parser {

  /// <summary>
  /// The order in which markup handlers run.
  /// </summary>
  public enum HandlerPrecedence {
    /// <summary>
    /// First and Last use the extreme int values so that they sort before and after all others.
    /// </summary>
    First = int.MinValue,
    BeforeOwner = -20,
    BeforeChildren = -10,
    Default = 0,
    AfterChildren = 10,
    AfterOwner = 20,
    Last = int.MaxValue
  }
}
