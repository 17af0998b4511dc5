/*
 * Finds a set of edges with FeedbackSetCalculator.Txxb on a filtered graph view and returns them
 * together with a node sequence derived from them. FindCycles or FindCyclesAsync prepares a fresh
 * CycleContext from the exclusion filters. Analyze runs the algorithm and maps the edges back to
 * the caller's graph. GetCycleNodes then walks the mapped edge list in order and picks one node
 * per edge.
 */
namespace zaldaNia.Analysis
{
  public sealed partial class Cycle
  {
    private global::GraphLayout.ItemFilter<global::zaldaNia.Graph.INode> excludedNodes;

    private global::GraphLayout.ItemFilter<global::GraphCore.IEdge> excludedEdges;

    /// <summary>
    /// Defaults to true. It is passed straight to Txxb each time Analyze runs.
    /// </summary>
    private bool includeSelfLoops = true;

    [global::System.ComponentModel.DefaultValue(true)]
    public bool IncludeSelfLoops
    {
      get
      {
        return includeSelfLoops;
      }
      set
      {
        includeSelfLoops = value;
      }
    }

    [global::GraphCore.NotNull]
    public CycleResult FindCycles([global::GraphCore.NotNull] global::GraphCore.IGraph graph)
    {
      var context = new CycleContext();
      PrepareContext(graph, context);
      return Analyze(graph, context);
    }

    [global::GraphCore.NotNull]
    public global::System.Threading.Tasks.Task<CycleResult> FindCyclesAsync([global::GraphCore.NotNull] global::GraphCore.IGraph graph)
    {
      var context = new CycleContext();
      PrepareContext(graph, context);
      return global::GraphCore.TaskRunner<CycleResult>.CVyG(() => Analyze(graph, context));
    }

    private CycleResult Analyze(global::GraphCore.IGraph graph, CycleContext context)
    {
      try
      {
        var view = new global::GraphLayout.SubgraphView(graph, context.filterNodes ? context.Nodes : null, context.filterEdges ? context.Edges : null);
        global::AlgorithmCore.EdgeCollection cycleEdges = global::AlgorithmCore.FeedbackSetCalculator.Txxb(view.Subgraph, IncludeSelfLoops);

        // With no edges, both lists are returned as Empty. This also keeps GetCycleNodes from
        // running on an empty list, since it reads edges[0] unconditionally.
        if (((global::AlgorithmCore.ResultList)cycleEdges).Count == 0)
        {
          return new CycleResult() { Edges = global::GraphLayout.ListWrapper<global::GraphCore.IEdge>.Empty, Nodes = global::GraphLayout.ListWrapper<global::zaldaNia.Graph.INode>.Empty };
        }

        global::zaldaNia.Utils.IListEnumerable<global::GraphCore.IEdge> edges = view.ToOriginalEdges(cycleEdges);
        return new CycleResult() { Edges = global::GraphLayout.ListWrapper<global::GraphCore.IEdge>.FromListEnumerable(edges), Nodes = global::GraphLayout.ListWrapper<global::zaldaNia.Graph.INode>.FromList(GetCycleNodes(edges)) };
      }
      catch (global::System.Exception exception)
      {
        // Any failure, including one inside GetCycleNodes, is rethrown as
        // InvalidOperationException with the original as inner exception.
        throw new global::System.InvalidOperationException(exception.Message, exception);
      }
    }

    [global::GraphCore.NotNull]
    public global::GraphLayout.ItemFilter<global::zaldaNia.Graph.INode> ExcludedNodes
    {
      get
      {
        return excludedNodes ?? (excludedNodes = new global::GraphLayout.ItemFilter<global::zaldaNia.Graph.INode>());
      }
      set
      {
        excludedNodes = value;
      }
    }

    [global::GraphCore.NotNull]
    public global::GraphLayout.ItemFilter<global::GraphCore.IEdge> ExcludedEdges
    {
      get
      {
        return excludedEdges ?? (excludedEdges = new global::GraphLayout.ItemFilter<global::GraphCore.IEdge>());
      }
      set
      {
        excludedEdges = value;
      }
    }

    private void PrepareContext(global::GraphCore.IGraph graph, CycleContext context)
    {
      context.Initialize(graph, excludedNodes, excludedEdges);
    }

    /// <summary>
    /// Requires at least one edge, given in walk order. It emits exactly one node per edge: one
    /// from the first-edge step, plus one per loop pass for indices 1 to Count-1. So three edges
    /// give three nodes, and the node current holds after the last pass is never added.
    /// </summary>
    private static global::System.Collections.Generic.List<global::zaldaNia.Graph.INode> GetCycleNodes(global::zaldaNia.Utils.IListEnumerable<global::GraphCore.IEdge> edges)
    {
      var nodes = new global::System.Collections.Generic.List<global::zaldaNia.Graph.INode>();
      var firstEdge = edges[0];

      // A single edge yields only its source node.
      if (edges.Count == 1)
      {
        nodes.Add(global::GraphCore.EdgeEndpoints.GetSourceIndex(firstEdge));
        return nodes;
      }

      global::zaldaNia.Graph.INode current = global::GraphCore.EdgeEndpoints.GetTargetIndex(firstEdge);

      // Adds the endpoint of edges[0] that edges[1] does not touch, and leaves current on the
      // shared one. For example, with edges[0] from A to B and edges[1] from B to C, A is added
      // and current stays B. With edges[0] from B to A and the same edges[1], A is added and
      // current moves to B.
      if (global::GraphCore.EdgeEndpoints.GetSourceIndex(edges[1]) == current || global::GraphCore.EdgeEndpoints.GetTargetIndex(edges[1]) == current)
      {
        nodes.Add(global::GraphCore.EdgeEndpoints.GetSourceIndex(firstEdge));
      }
      else
      {
        nodes.Add(current);
        current = global::GraphCore.EdgeEndpoints.GetSourceIndex(firstEdge);
      }

      for (int index = 1; index < edges.Count; index++)
      {
        nodes.Add(current);
        // current moves on through edges[index] from the node it holds; a QxvE result that is not
        // an INode becomes null through the as cast.
        current = global::GraphCore.EdgeEndpoints.QxvE(edges[index], current) as global::zaldaNia.Graph.INode;
      }

      return nodes;
    }

    private sealed class CycleContext : global::GraphLayout.ElementSelection
    {
    }
  }
}
