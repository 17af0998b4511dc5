/*
 * State available to code that writes GraphML: a stack of objects being written plus the current
 * one, write events, the writer, the graph, typed context values, and a generic Serialize method.
 * It mirrors IParseContext on the reading side.
 */
namespace zaldaNia.jalsaTro.GraphML.Writer
{
    using Support;
    using zaldaNia.Canvas.Model;
    using zaldaNia.Support.Annotations;
    using zaldaNia.jalsaTro.GraphML.References;
    using zaldaNia.jalsaTro.UI.Model;

    public interface IWriteContext : ILookupable
    {
        [NotNull]
        IListEnumerable<object> ObjectStack { get; }

        [CanBeNull]
        object CurrentObject { get; }

        [NotNull]
        WriteEventSource WriteEvents { get; }

        [NotNull]
        IGraphMLWriter Writer { get; }

        [NotNull]
        IGraph Graph { get; }

        T GetContextValue<T>([NotNull] ContextKey<T> key);

        void Serialize<T>([NotNull] IWriteContext context, T item);
    }
}
