/*
 * Creates ports, nodes and edges during parsing; an edge needs source and target nodes, which are
 * marked not null, while its ports may be null, and every result is marked not null.
 */
namespace zaldaNia.jalsaTro.GraphML.Parser
{
    using zaldaNia.Support.Annotations;
    using zaldaNia.jalsaTro.UI.Model;

    public interface IElementFactory
    {
        [NotNull]
        IPort CreatePort([NotNull] IParseContext context, [NotNull] IPortOwner portOwner);

        [NotNull]
        INode CreateNode([NotNull] IParseContext context);

        [NotNull]
        IEdge CreateEdge([NotNull] IParseContext context, [NotNull] INode sourceNode, [CanBeNull] IPort sourcePort, [NotNull] INode targetNode, [CanBeNull] IPort targetPort);
    }
}
