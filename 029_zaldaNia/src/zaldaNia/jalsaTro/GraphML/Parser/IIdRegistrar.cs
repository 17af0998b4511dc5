using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Parser {
  /// <summary>
  /// Registers the ids of parsed graph elements.
  /// </summary>
  public interface IIdRegistrar {
    /// <summary>Registers the id of a graph.</summary>
    void RegisterId([NotNull] IGraph graph, [NotNull] string id, [NotNull] IParseContext context);
    /// <summary>Registers the id of a node.</summary>
    void RegisterId([NotNull] INode node, [NotNull] string id, [NotNull] IParseContext context);
    /// <summary>Registers the id of an edge.</summary>
    void RegisterId([NotNull] IEdge edge, [NotNull] string id, [NotNull] IParseContext context);
    /// <summary>Registers the id of a port.</summary>
    void RegisterId([NotNull] IPort port, [NotNull] string id, [NotNull] IParseContext context);
  }
}
