/*
 * Tells whether a reference is internal or external; IReference.ReferenceType returns it.
 */
namespace zaldaNia.jalsaTro.GraphML.References
{
    using zaldaNia.Support.Annotations;

    public enum ReferenceKind
    {
        Internal,
        External
    }
}
