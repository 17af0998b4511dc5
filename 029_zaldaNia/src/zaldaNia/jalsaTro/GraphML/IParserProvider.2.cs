using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Parser;

namespace zaldaNia.jalsaTro.GraphML {

  /// <summary>
  /// Creates handlers for parsing data.
  /// </summary>
  public interface IParserProvider {
    /// <summary>
    /// Returns a handler for parsing data of the given key and value types, or null.
    /// </summary>
    [CanBeNull]
    IMarkupHandler CreateHandler<TKey, TValue>([NotNull] ParseHandlerArgs args);
  }
}
