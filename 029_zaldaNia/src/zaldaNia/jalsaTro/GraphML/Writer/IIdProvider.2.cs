/*
 * Supplies the id that is written for each graph, node, edge and port, given the current write
 * context.
 */
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Writer {

  /// <summary>
  /// Provides ids for graph elements.
  /// </summary>
  public interface IIdProvider {
    string GetGraphId(IGraph graph, IWriteContext context);
    string GetNodeId(INode node, IWriteContext context);
    string GetEdgeId(IEdge edge, IWriteContext context);
    string GetPortId(IPort port, IWriteContext context);
  }
}
