using System;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Support {

  /// <summary>
  /// Provides implementations of a type.
  /// </summary>
  public interface ILookupProvider {
    /// <summary>
    /// Returns an implementation of the type, or null when none is available.
    /// </summary>
    [CanBeNull]
    object Lookup([NotNull] Type type);
  }
}
