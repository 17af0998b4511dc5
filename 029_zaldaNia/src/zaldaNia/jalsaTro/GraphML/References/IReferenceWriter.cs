using System.Collections.Generic;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Writer;

namespace zaldaNia.jalsaTro.GraphML.References
{
  /// <summary>
  /// The names used for references in GraphML.
  /// </summary>
  public static class GraphMLReferenceNames
  {
    /// <summary>
    /// These names are written into files, so renaming them breaks reading of existing files.
    /// </summary>
    internal const string RefIdAttributeName = "refid";
    internal const string KeyAttributeName = "Key";
    internal const string SharedAttributeName = "Shared";
    public const string SharedDataKeyName = "SharedData";
    public const string SharedDataTagName = "SharedData";
    public const string GraphMLReferenceTagName = "GraphMLReference";
    /// <summary>
    /// This string serves as a key and is never shown to the user; it must stay unique.
    /// </summary>
    internal const string ThreadLocalParseContextKeyName = "zaldaNia.GraphML.GraphMLConstants.GraphMLThreadLocalParseContextKey";
  }

  /// <summary>
  /// The kind of a reference.
  /// </summary>
  public enum ReferenceKind
  {
    /// <summary>
    /// Internal is zero, so a default reference kind means internal.
    /// </summary>
    Internal = 0,
    External = 1
  }

  /// <summary>
  /// Writes references to shared objects.
  /// </summary>
  public interface IReferenceWriter
  {
    /// <summary>
    /// Call CanWriteReference before WriteReference; the contract gives WriteReference no result
    /// for the case where no reference can be written.
    /// </summary>
    bool CanWriteReference([NotNull] IWriteContext context, [NotNull] object subject);
    void WriteReference([NotNull] IWriteContext context, [NotNull] object subject);
    bool IsReferenced([NotNull] IWriteContext context, [NotNull] object subject);

    /// <summary>
    /// Gets the internal references.
    /// </summary>
    [NotNull]
    IEnumerable<IReference> InternalHandles { get; }

    /// <summary>
    /// GetReference returns null when the subject has no reference.
    /// </summary>
    [CanBeNull]
    IReference GetReference([NotNull] IWriteContext context, [NotNull] object subject);
  }

  /// <summary>
  /// A reference to a shared object.
  /// </summary>
  public interface IReference
  {
    ReferenceKind ReferenceType { get; }

    [NotNull]
    object Subject { get; }

    /// <summary>
    /// The id must not be null; it is the value under which the subject is referenced.
    /// </summary>
    [NotNull]
    string Id { get; }
  }
}
