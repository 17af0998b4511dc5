using zaldaNia.Support.Annotations;

namespace zaldaNia.Support {

  /// <summary>
  /// Provides a lookup context for an item.
  /// </summary>
  public interface IContextProvider<T> {
    /// <summary>
    /// Returns the lookup context for a non-null item; never returns null.
    /// </summary>
    [NotNull]
    ILookupProvider GetContext([NotNull] T item);
  }
}
