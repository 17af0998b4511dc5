using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.Support {
  /// <summary>
  /// Encapsulates some lookup methodology.
  /// </summary>
  public interface IItemLookup {
    /// <summary>
    /// Looks up an object for the given type.
    /// </summary>
    /// <param name="item">The current object.</param>
    /// <param name="type">The desired type information.</param>
    /// <returns>The encapsulated object for the given type.</returns>
    [CanBeNull]
    object Lookup(object item, [NotNull] System.Type type);
  }
}
