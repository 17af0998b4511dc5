/*
 * Exposes the state of one parse run: the stack of objects being read, the current object, parse
 * events, the target graph, typed values and nested deserialization.
 */
using System.Xml.Linq;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Parser {

  /// <summary>
  /// The context of a parse process.
  /// </summary>
  public interface IParseContext : ILookupProvider {
    [NotNull]
    zaldaNia.Canvas.Model.IListEnumerable<object> ObjectStack { get; }

    [CanBeNull]
    object CurrentObject { get; }

    [NotNull]
    ParseEventSource ParseEvents { get; }

    [NotNull]
    IGraph Graph { get; }

    /// <summary>
    /// Values are fetched by a typed key, so the result type follows from the key.
    /// </summary>
    T GetValue<T>([NotNull] ContextKey<T> key);

    T Deserialize<T>([NotNull] IParseContext context, [NotNull] XObject targetNode);
  }
}
