/*
 * Decides whether it can handle a subject and writes that subject's reference. It also tells
 * external references from internal ones and exposes the internal ones it holds.
 */
using System.Collections.Generic;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Writer;

namespace zaldaNia.jalsaTro.GraphML.References {

  /// <summary>
  /// Writes references to shared objects.
  /// </summary>
  public interface IReferenceWriter {
    bool CanHandle([NotNull] IWriteContext context, [NotNull] object subject);

    void WriteReference([NotNull] IWriteContext context, [NotNull] object subject);

    bool IsExternalReference([NotNull] IWriteContext context, [NotNull] object subject);

    [NotNull]
    IEnumerable<IReference> InternalHandles { get; }

    /// <summary>
    /// Marked as possibly returning null.
    /// </summary>
    [CanBeNull]
    IReference GetReference([NotNull] IWriteContext context, [NotNull] object subject);
  }
}
