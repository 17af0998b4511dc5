/*
 * Produces an INodeCursor for a given Graph, so callers can supply how nodes are iterated.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
  public interface INodeCursorFactory
  {
    INodeCursor Nodes(Graph graph);
  }
}
