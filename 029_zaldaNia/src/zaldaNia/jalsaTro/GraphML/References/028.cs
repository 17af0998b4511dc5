using System.Collections.Generic;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Writer;

namespace zaldaNia.jalsaTro.GraphML.References
{
    /// <summary>
    /// Whether a reference points into or out of the document.
    /// </summary>
    public enum ReferenceType
    {
        /// <summary>
        /// Internal means the referenced object is in this document. External means it is outside
        /// it.
        /// </summary>
        Internal = 0,
        External = 1,
    }

    /// <summary>
    /// Writes and resolves references to shared objects.
    /// </summary>
    public interface IReferenceSerializer
    {
        /// <summary>
        /// Returns true when subject is written as a reference rather than in full.
        /// </summary>
        bool ShouldWriteReference([NotNull] IWriteContext context, [NotNull] object subject);

        /// <summary>
        /// Writes subject as a reference.
        /// </summary>
        void WriteReference([NotNull] IWriteContext context, [NotNull] object subject);

        /// <summary>
        /// Returns true when subject lies outside this document.
        /// </summary>
        bool IsExternalReference([NotNull] IWriteContext context, [NotNull] object subject);

        /// <summary>
        /// The internal references collected so far. It is never null.
        /// </summary>
        [NotNull]
        IEnumerable<IReference> InternalHandles { get; }

        /// <summary>
        /// Returns null when subject has no reference.
        /// </summary>
        [CanBeNull]
        IReference GetReference([NotNull] IWriteContext context, [NotNull] object subject);
    }
}
