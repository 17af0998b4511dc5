using System;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Support {

  /// <summary>
  /// Provides implementations of a type for an item.
  /// </summary>
  public interface IItemLookup {
    /// <summary>
    /// Returns an implementation of the type for the item, or null.
    /// </summary>
    [CanBeNull]
    object Lookup(object item, [NotNull] Type type);
  }
}
