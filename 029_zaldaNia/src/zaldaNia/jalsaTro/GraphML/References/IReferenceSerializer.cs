/*
 * Decides whether and how an object is written as a reference. It checks whether the object can be
 * written and should be written, writes it, returns its reference or null, and lists internal
 * references.
 */
namespace zaldaNia.jalsaTro.GraphML.References
{
    using zaldaNia.Support.Annotations;
    using zaldaNia.jalsaTro.UI.Model;
    using zaldaNia.jalsaTro.GraphML.Writer;

    public interface IReferenceSerializer
    {
        bool CanWriteReference([NotNull] IWriteContext context, [NotNull] object subject);
        void WriteReference([NotNull] IWriteContext context, [NotNull] object subject);
        bool ShouldWriteReference([NotNull] IWriteContext context, [NotNull] object subject);
        [CanBeNull]
        IReference GetReference([NotNull] IWriteContext context, [NotNull] object subject);
        [NotNull]
        System.Collections.Generic.IEnumerable<IReference> InternalHandles { get; }
    }
}
