using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Parser {
  /// <summary>
  /// Finds graph elements by their ids.
  /// </summary>
  public interface IElementFinder {
    /// <summary>Finds the node with the given id.</summary>
    [CanBeNull]
    INode FindNode([NotNull] IParseContext context, [NotNull] string id);
    /// <summary>Finds the graph with the given id.</summary>
    [CanBeNull]
    IGraph FindGraph([NotNull] IParseContext context, [NotNull] string id);
    /// <summary>Finds the port with the given id.</summary>
    [CanBeNull]
    IPort FindPort([NotNull] IParseContext context, [NotNull] string ownerId, [NotNull] string id);
    /// <summary>Finds the edge with the given id.</summary>
    [CanBeNull]
    IEdge FindEdge([NotNull] IParseContext context, [NotNull] string id);
  }
}
