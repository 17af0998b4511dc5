/*
 * Returns an object of the requested type, or null.
 */
namespace zaldaNia.Support
{
    using System;
    using zaldaNia.Support.Annotations;

    public interface ILookupable
    {
        [CanBeNull]
        object Lookup([NotNull] Type type);
    }
}
