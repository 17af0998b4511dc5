/*
 * Resolves an object of the requested type for an item, or returns null.
 */
namespace zaldaNia.Support
{
    using System;
    using zaldaNia.Support.Annotations;

    public interface IContextLookup
    {
        [CanBeNull]
        object Lookup(object item, [NotNull] Type type);
    }
}
