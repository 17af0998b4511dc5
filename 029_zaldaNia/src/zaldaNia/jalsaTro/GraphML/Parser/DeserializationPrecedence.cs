namespace zaldaNia.jalsaTro.GraphML.Parser {
  /// <summary>
  /// The precedence of deserialization steps.
  /// </summary>
  public enum DeserializationPrecedence {
    /// <summary>First.</summary>
    First = int.MinValue,
    /// <summary>Before the owner.</summary>
    BeforeOwner = -20,
    /// <summary>Before the children.</summary>
    BeforeChildren = -10,
    /// <summary>Default.</summary>
    Default = 0,
    /// <summary>After the children.</summary>
    AfterChildren = 10,
    /// <summary>After the owner.</summary>
    AfterOwner = 20,
    /// <summary>Last.</summary>
    Last = int.MaxValue
  }
}
