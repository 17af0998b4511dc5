using System.Windows;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.References
{
    /// <summary>
    /// Specifies a base interface for internal and external references.
    /// </summary>
    /// <seealso cref="N:zaldaNia.GraphML.Reference.ReferenceType">ReferenceType</seealso>
    public interface IReference
    {
        /// <summary>
        /// Tells whether Subject lives inside this document or outside it.
        /// </summary>
        ReferenceType ReferenceType { get; }

        /// <summary>
        /// The object being referred to. It is never null.
        /// </summary>
        [NotNull]
        object Subject { get; }

        /// <summary>
        /// Identifier that refers to Subject. It is never null.
        /// </summary>
        [NotNull]
        string Id { get; }
    }
}
