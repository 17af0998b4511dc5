/*
 * State available while parsing: an object stack and the current object, parse events, the target
 * graph, keyed values, nested deserialization and type lookup.
 */
namespace zaldaNia.jalsaTro.GraphML.Parser{using zaldaNia.Canvas.Model;using zaldaNia.Support;using zaldaNia.jalsaTro.UI.Model;using System.Xml.Linq;using zaldaNia.Support.Annotations;public interface IParseContext:ILookupProvider{[NotNull]IListEnumerable<object> ObjectStack{get;}[CanBeNull]
System.Object CurrentObject{get;}[NotNull]
ktmqsrklrtco ParseEvents{get;}[NotNull]
GraphModel Graph{get;}T GetParseValue<T>([NotNull]zaldaNia.Support.gnqdjgqa<T> key);
T Deserialize<T>([NotNull]zaldaNia.jalsaTro.GraphML.Parser.IParseContext context,[NotNull]XObject targetNode);}}
