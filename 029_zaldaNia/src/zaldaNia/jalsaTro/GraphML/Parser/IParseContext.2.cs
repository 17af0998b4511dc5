/*
 * State available to code that reads GraphML: a stack of objects being parsed plus the current
 * one, parse events, the target graph, typed context values, and a method that deserializes an XML
 * node into a T.
 */
namespace zaldaNia.jalsaTro.GraphML.Parser
{
    using System.Xml.Linq;
    using zaldaNia.jalsaTro.UI.Model;
    using zaldaNia.Support;
    using zaldaNia.Support.Annotations;
    using zaldaNia.Canvas.Model;

    public interface IParseContext : ILookupable
    {
        [NotNull]
        IListEnumerable<object> ObjectStack { get; }

        [CanBeNull]
        object CurrentObject { get; }

        [NotNull]
        ParseEventSource ParseEvents { get; }

        [NotNull]
        IGraph Graph { get; }

        T GetContextValue<T>([NotNull] ContextKey<T> key);

        T Deserialize<T>([NotNull] IParseContext context, [NotNull] XObject targetNode);
    }
}
