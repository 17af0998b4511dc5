using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Writer {
  /// <summary>
  /// The context of a write process.
  /// </summary>
  public interface IWriteContext : ILookup {
    /// <summary>Gets the stack of objects currently being written.</summary>
    [NotNull]
    IListEnumerable<object> ObjectStack { get; }
    /// <summary>Gets the object currently being written.</summary>
    [CanBeNull]
    object CurrentObject { get; }
    /// <summary>Gets the write events.</summary>
    [NotNull]
    IWriteEvents WriteEvents { get; }
    /// <summary>Gets the XML writer.</summary>
    [NotNull]
    IGraphMLXmlWriter Writer { get; }
    /// <summary>Gets the graph being written.</summary>
    [NotNull]
    IGraph Graph { get; }
    /// <summary>Gets the context value for the given key.</summary>
    T GetContextValue<T>([NotNull] ContextKey<T> key);
    /// <summary>Serializes the given item.</summary>
    void Serialize<T>([NotNull] IWriteContext context, T item);
  }
}
