using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML
{
  /// <summary>
  /// Creates the handlers for the data of keys while a GraphML document is read.
  /// </summary>
  public interface IHandlerFactory
  {
    /// <summary>
    /// Gets a handler for the data of the particular key and type.
    /// </summary>
    [CanBeNull]
    zaldaNia.jalsaTro.GraphML.Parser.IElementHandler CreateHandler<TKey, TValue>([NotNull] zaldaNia.jalsaTro.GraphML.Parser.QueryInputEventArgs args);
  }
}
