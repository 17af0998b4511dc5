/*
 * Returns a lookupable context for an item; both the item and the result are marked not null.
 */
namespace zaldaNia.Support
{
    using zaldaNia.Support.Annotations;

    public interface IContextProvider<T>
    {
        [NotNull]
        ILookupable GetContext([NotNull] T item);
    }
}
