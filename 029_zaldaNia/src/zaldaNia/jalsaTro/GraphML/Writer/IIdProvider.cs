using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Writer {
  /// <summary>
  /// Provides the ids of graph elements when writing.
  /// </summary>
  public interface IIdProvider {
    /// <summary>Gets the id of a graph.</summary>
    string GetGraphId(IGraph graph, IWriteContext context);
    /// <summary>Gets the id of a node.</summary>
    string GetNodeId(INode node, IWriteContext context);
    /// <summary>Gets the id of an edge.</summary>
    string GetEdgeId(IEdge edge, IWriteContext context);
    /// <summary>Gets the id of a port.</summary>
    string GetPortId(IPort port, IWriteContext context);
  }
}
