/*
 * Exposes the state of one write run: the stack of objects being written, the current object,
 * write events, the XML writer, the source graph, typed values and nested serialization.
 */
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Writer {

  /// <summary>
  /// The context of a write process.
  /// </summary>
  public interface IWriteContext : ILookupProvider {
    [NotNull]
    zaldaNia.Canvas.Model.IListEnumerable<object> ObjectStack { get; }

    [CanBeNull]
    object CurrentObject { get; }

    [NotNull]
    WriteEventSource WriteEvents { get; }

    [NotNull]
    IXmlWriter Writer { get; }

    [NotNull]
    IGraph Graph { get; }

    T GetValue<T>([NotNull] ContextKey<T> key);

    void Serialize<T>([NotNull] IWriteContext context, T item);
  }
}
