/*
 * Looks up parsed ports, nodes, graphs and edges by string id, and any lookup may return null. A
 * port lookup takes its owner's id as well as its own, because GraphML port names only need to be
 * unique within their node.
 */
namespace zaldaNia.jalsaTro.GraphML.Parser
{
    using zaldaNia.Support.Annotations;
    using zaldaNia.jalsaTro.UI.Model;

    public interface IIdResolver
    {
        [CanBeNull]
        IPort FindPort([NotNull] IParseContext context, [NotNull] string ownerId, [NotNull] string id);

        [CanBeNull]
        INode FindNode([NotNull] IParseContext context, [NotNull] string id);

        [CanBeNull]
        IGraph FindGraph([NotNull] IParseContext context, [NotNull] string id);

        [CanBeNull]
        IEdge FindEdge([NotNull] IParseContext context, [NotNull] string id);
    }
}
