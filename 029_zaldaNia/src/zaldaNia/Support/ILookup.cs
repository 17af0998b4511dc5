using System;

using zaldaNia.Support.Annotations;

namespace zaldaNia.Support {
  /// <summary>
  /// Interface that functions as serviceprovider and returns
  /// objects registered for the desired types.
  /// </summary>
  public interface ILookup {
    /// <summary>
    /// Returns the object registered for the given type.
    /// </summary>
    /// <param name="type">The type to search.</param>
    /// <returns>The object registered for the type given.</returns>
    [CanBeNull]
    object Lookup([NotNull] Type type);
  }

  /// <summary>
  /// Interface that provides a lookup context for items.
  /// </summary>
  /// <typeparam name="T">The type of the items.</typeparam>
  public interface IContextProvider<T> {
    /// <summary>
    /// Gets the context for a specified item.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns>The corresponding context.</returns>
    [NotNull]
    ILookup GetContext([NotNull] T item);
  }
}
