/*
 * Describes a reference: an internal or external kind, an id, and the object referred to, with
 * both the id and the object marked not null.
 */
namespace zaldaNia.jalsaTro.GraphML.References
{
    using zaldaNia.Support.Annotations;

    public interface IReference
    {
        ReferenceKind ReferenceType { get; }

        [NotNull]
        string Id { get; }

        [NotNull]
        object Subject { get; }
    }
}
