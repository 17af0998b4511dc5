/*
 * Mirrors IParseContext for writing: an object stack and the current object, write events, the
 * writer, the graph, keyed values, nested serialization and type lookup.
 */
namespace zaldaNia.jalsaTro.GraphML.Writer{using zaldaNia.Canvas.Model;using zaldaNia.Support;using zaldaNia.jalsaTro.UI.Model;using zaldaNia.Support.Annotations;public interface IWriteContext:ILookupProvider{[NotNull]IListEnumerable<object> ObjectStack{get;}[CanBeNull]
object CurrentObject{get;}[NotNull]
nnfqarrlehqi WriteEvents{get;}[NotNull]
IGraphMLWriter Writer{get;}[NotNull]
GraphModel Graph{get;}
 T GetWriteValue<T>([NotNull]zaldaNia.Support.gnqdjgqa<T> key);void Serialize<T>([NotNull]IWriteContext context,T item);}}
