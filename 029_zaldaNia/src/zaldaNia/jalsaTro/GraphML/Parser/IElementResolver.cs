/*
 * Looks up already parsed graphs, nodes, edges and ports by id within a parse context. Every
 * finder is marked as possibly returning null.
 */
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Parser {

  /// <summary>
  /// Resolves parsed elements by their ids.
  /// </summary>
  public interface IElementResolver {
    [CanBeNull]
    INode FindNode([NotNull] IParseContext context, [NotNull] string id);

    [CanBeNull]
    IGraph FindGraph([NotNull] IParseContext context, [NotNull] string id);

    /// <summary>
    /// A port is found by its owner's id together with its own id.
    /// </summary>
    [CanBeNull]
    IPort FindPort([NotNull] IParseContext context, [NotNull] string ownerId, [NotNull] string id);

    [CanBeNull]
    IEdge FindEdge([NotNull] IParseContext context, [NotNull] string id);
  }
}
