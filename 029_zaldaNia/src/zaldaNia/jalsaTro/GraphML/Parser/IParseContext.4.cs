using System.Xml.Linq;

using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Parser {
  /// <summary>
  /// The context of a parse process.
  /// </summary>
  public interface IParseContext : ILookup {
    /// <summary>Gets the stack of objects currently being parsed.</summary>
    [NotNull]
    IListEnumerable<object> ObjectStack { get; }
    /// <summary>Gets the object currently being parsed.</summary>
    [CanBeNull]
    object CurrentObject { get; }
    /// <summary>Gets the parse events.</summary>
    [NotNull]
    IParseEvents ParseEvents { get; }
    /// <summary>Gets the graph being parsed.</summary>
    [NotNull]
    IGraph Graph { get; }
    /// <summary>Gets the context value for the given key.</summary>
    T GetContextValue<T>([NotNull] ContextKey<T> key);
    /// <summary>Deserializes the given node.</summary>
    T Deserialize<T>([NotNull] IParseContext context, [NotNull] XObject targetNode);
  }
}
