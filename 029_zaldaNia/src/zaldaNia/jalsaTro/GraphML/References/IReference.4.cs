using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.References {

  /// <summary>
  /// A reference to a shared object.
  /// </summary>
  public interface IReference {
    /// <summary>
    /// Tells whether the reference is internal or external.
    /// </summary>
    ReferenceKind ReferenceType { get; }

    [NotNull]
    object Subject { get; }

    /// <summary>
    /// The reference's id; never null.
    /// </summary>
    [NotNull]
    string Id { get; }
  }
}
