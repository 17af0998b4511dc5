using System.Collections.Generic;

using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Writer;

namespace zaldaNia.jalsaTro.GraphML.References {
  /// <summary>
  /// Writes references to shared objects.
  /// </summary>
  public interface IReferenceSerializer {
    /// <summary>Determines whether the subject can be referenced.</summary>
    bool IsReferenceable([NotNull] IWriteContext context, [NotNull] object subject);
    /// <summary>Writes a reference to the subject.</summary>
    void WriteReference([NotNull] IWriteContext context, [NotNull] object subject);
    /// <summary>Determines whether the subject is the target of a reference.</summary>
    bool IsReferenceTarget([NotNull] IWriteContext context, [NotNull] object subject);
    /// <summary>Gets the internal references.</summary>
    [NotNull]
    IEnumerable<IReference> InternalHandles { get; }
    /// <summary>Gets the reference for the subject.</summary>
    [CanBeNull]
    IReference GetReference([NotNull] IWriteContext context, [NotNull] object subject);
  }
}
