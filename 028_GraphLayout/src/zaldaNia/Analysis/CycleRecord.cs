/*
 * Result holder for Cycle: Edges holds the found edges and Nodes the sequence GetCycleNodes
 * derives from them; both are ListWrapper.Empty when nothing was found.
 */
namespace zaldaNia.Analysis
{
  public sealed partial class Cycle
  {
    public sealed class CycleResult
    {
      /// <summary>
      /// When edges were found, this list holds exactly one node per entry in Edges.
      /// </summary>
      private global::GraphLayout.ListWrapper<global::zaldaNia.Graph.INode> nodes;

      private global::GraphLayout.ListWrapper<global::GraphCore.IEdge> edges;

      internal CycleResult()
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
}
