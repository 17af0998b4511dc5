/*
 * Holds one component found by ComponentFinder3: Nodes lists the group's nodes, and Edges only the
 * edges whose two endpoints both lie in that group. Both are set inside the assembly.
 */
namespace GraphLayout
{
  public sealed class ComponentGroup
  {
    private global::GraphLayout.ListWrapper<global::zaldaNia.Graph.INode> nodes;

    private global::GraphLayout.ListWrapper<global::GraphCore.IEdge> edges;

    internal ComponentGroup()
    {
    }

    [global::GraphCore.NotNull]
    public global::GraphLayout.ListWrapper<global::zaldaNia.Graph.INode> Nodes
    {
      get
      {
        return nodes;
      }
      internal set
      {
        nodes = value;
      }
    }

    [global::GraphCore.NotNull]
    public global::GraphLayout.ListWrapper<global::GraphCore.IEdge> Edges
    {
      get
      {
        return edges;
      }
      internal set
      {
        edges = value;
      }
    }
  }
}
