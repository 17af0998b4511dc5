/*
 * Records parsed graphs, nodes, edges and ports under their ids in a parse context, with one
 * overload per element type.
 */
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Parser {

  /// <summary>
  /// Registers parsed elements by their ids.
  /// </summary>
  public interface IReferenceRegistry {
    /// <summary>
    /// Overload resolution picks the method by the element's static type.
    /// </summary>
    void Register([NotNull] IGraph graph, [NotNull] string id, [NotNull] IParseContext context);
    void Register([NotNull] INode node, [NotNull] string id, [NotNull] IParseContext context);
    void Register([NotNull] IEdge edge, [NotNull] string id, [NotNull] IParseContext context);
    void Register([NotNull] IPort port, [NotNull] string id, [NotNull] IParseContext context);
  }
}
