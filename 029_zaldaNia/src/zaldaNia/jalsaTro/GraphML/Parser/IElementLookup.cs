using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Parser;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
    /// <summary>
    /// Resolves graph elements by their ids within the current parse context.
    /// </summary>
    public interface IElementLookup
    {
        /// <summary>
        /// Returns null when id matches no node.
        /// </summary>
        [CanBeNull]
        INode FindNode([NotNull] IParseContext context, [NotNull] string id);

        /// <summary>
        /// Returns null when id matches no graph.
        /// </summary>
        [CanBeNull]
        IGraph FindGraph([NotNull] IParseContext context, [NotNull] string id);

        /// <summary>
        /// Port ids are resolved within their owner, so the same port id may occur under different
        /// owners.
        /// </summary>
        [CanBeNull]
        IPort FindPort([NotNull] IParseContext context, [NotNull] string ownerId, [NotNull] string id);

        /// <summary>
        /// Resolves <paramref name="id"/> as a zaldaNia.Canvas.Graph.IEdge within the context of the current zaldaNia.Canvas.Graph.
        /// </summary>
        /// <param name="context">the current context</param>
        /// <param name="id">the id to look up</param>
        /// <returns>The zaldaNia.Canvas.Graph.IEdge with the given <paramref name="id"/> 
        /// or <see langword="null"/>, if either no such item could be found or the matching item could not be cast to zaldaNia.Canvas.Graph.IEdge.</returns>
        [CanBeNull]
        IEdge FindEdge([NotNull] IParseContext context, [NotNull] string id);
    }
}
