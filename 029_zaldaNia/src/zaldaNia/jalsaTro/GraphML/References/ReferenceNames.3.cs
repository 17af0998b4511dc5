namespace zaldaNia.jalsaTro.GraphML.References {
  /// <summary>
  /// Names used for references.
  /// </summary>
  public static class ReferenceNames {
    /// <summary>
    /// A refid attribute names the id of a shared object, so that object is written once and
    /// referred to elsewhere.
    /// </summary>
    internal const string RefIdAttributeName = "refid";
    internal const string KeyTagName = "Key";
    internal const string SharedElementName = "Shared";
    /// <summary>The key name of the shared data.</summary>
    public const string SharedDataKeyName = "SharedData";
    /// <summary>The tag name of the shared data.</summary>
    public const string SharedDataTagName = "SharedData";
    /// <summary>The tag name of a reference.</summary>
    public const string GraphMLReferenceTagName = "GraphMLReference";
    /// <summary>
    /// The long qualified text keeps this key from clashing with other keys in a shared per-thread
    /// store.
    /// </summary>
    internal const string ThreadLocalParseContextKey = "zaldaNia.GraphML.GraphMLConstants.GraphMLThreadLocalParseContextKey";
  }
}
