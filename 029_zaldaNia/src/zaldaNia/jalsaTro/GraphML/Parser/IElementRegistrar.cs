/*
 * Associates a graph, node, edge or port with its string id in a parse context, with one overload
 * per element kind; every argument is marked not null. IIdResolver looks the same element kinds up
 * by id.
 */
namespace zaldaNia.jalsaTro.GraphML.Parser
{
    using zaldaNia.Support.Annotations;
    using zaldaNia.jalsaTro.UI.Model;

    public interface IElementRegistrar
    {
        void RegisterElement([NotNull] IGraph graph, [NotNull] string id, [NotNull] IParseContext context);

        void RegisterElement([NotNull] INode node, [NotNull] string id, [NotNull] IParseContext context);

        void RegisterElement([NotNull] IEdge edge, [NotNull] string id, [NotNull] IParseContext context);

        void RegisterElement([NotNull] IPort port, [NotNull] string id, [NotNull] IParseContext context);
    }
}
