/*
 * Holds the element, attribute and key names for shared-data references, plus the key name of a
 * thread-local parse context.
 */
namespace zaldaNia.jalsaTro.GraphML.References {

  /// <summary>
  /// Names used for references.
  /// </summary>
  public static class ReferenceNames {
    internal const string RefIdAttributeName = "refid";
    internal const string KeyElementName = "Key";
    internal const string SharedAttributeName = "Shared";
    /// <summary>
    /// The data key name and the tag name share the same text.
    /// </summary>
    public const string SharedDataKeyName = "SharedData";
    public const string SharedDataTagName = "SharedData";
    public const string GraphMLReferenceTagName = "GraphMLReference";
    internal const string ThreadLocalParseContextKeyName = "zaldaNia.GraphML.GraphMLConstants.GraphMLThreadLocalParseContextKey";
  }
}
