using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.References {
  /// <summary>
  /// A reference to an object.
  /// </summary>
  public interface IReference {
    /// <summary>Gets the kind of the reference.</summary>
    ReferenceKind ReferenceType { get; }
    /// <summary>Gets the referenced object.</summary>
    [NotNull]
    object Subject { get; }
    /// <summary>Gets the id of the reference.</summary>
    [NotNull]
    string Id { get; }
  }
}
