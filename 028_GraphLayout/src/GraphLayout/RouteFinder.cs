/*
 * Runs FeedbackSetCalculator.dxxR over a filtered view of a graph and returns the resulting edges
 * mapped back to the caller's graph. FindPaths or FindPathsAsync prepares a fresh RouteContext
 * from the exclusion filters. Analyze then builds the SubgraphView, calls the algorithm with the
 * IncludeTrivialPaths flag, and wraps the mapped edges in a RouteResult.
 */
namespace GraphLayout
{
  public sealed partial class RouteFinder
  {
    private global::GraphLayout.ItemFilter<global::zaldaNia.Graph.INode> excludedNodes;

    private global::GraphLayout.ItemFilter<global::GraphCore.IEdge> excludedEdges;

    /// <summary>
    /// Defaults to true. It is read inside Analyze when that runs, and passed straight to dxxR.
    /// </summary>
    private bool includeTrivialPaths = true;

    [global::System.ComponentModel.DefaultValue(true)]
    public bool IncludeTrivialPaths
    {
      get
      {
        return includeTrivialPaths;
      }
      set
      {
        includeTrivialPaths = value;
      }
    }

    [global::GraphCore.NotNull]
    public RouteResult FindPaths([global::GraphCore.NotNull] global::GraphCore.IGraph graph)
    {
      var context = new RouteContext();
      PrepareContext(graph, context);
      return Analyze(graph, context);
    }

    [global::GraphCore.NotNull]
    public global::System.Threading.Tasks.Task<RouteResult> FindPathsAsync([global::GraphCore.NotNull] global::GraphCore.IGraph graph)
    {
      var context = new RouteContext();
      PrepareContext(graph, context);
      return global::GraphCore.TaskRunner<RouteResult>.CVyG(() => Analyze(graph, context));
    }

    private RouteResult Analyze(global::GraphCore.IGraph graph, RouteContext context)
    {
      try
      {
        var view = new global::GraphLayout.SubgraphView(graph, context.filterNodes ? context.Nodes : null, context.filterEdges ? context.Edges : null);
        global::AlgorithmCore.EdgeCollection pathEdges = global::AlgorithmCore.FeedbackSetCalculator.dxxR(view.Subgraph, IncludeTrivialPaths);
        // An empty result yields ListWrapper.Empty without calling ToOriginalEdges. Otherwise
        // every edge is translated back through the same view that built the subgraph.
        return new RouteResult() { Paths = ((global::AlgorithmCore.ResultList)pathEdges).Count != 0 ? global::GraphLayout.ListWrapper<global::GraphCore.IEdge>.FromListEnumerable(view.ToOriginalEdges(pathEdges)) : global::GraphLayout.ListWrapper<global::GraphCore.IEdge>.Empty };
      }
      catch (global::System.Exception exception)
      {
        // Failures are rethrown as InvalidOperationException, with the same message and the
        // original as inner exception.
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

    /// <summary>
    /// Passes the backing filter fields, so an untouched filter property reaches Initialize as
    /// null.
    /// </summary>
    private void PrepareContext(global::GraphCore.IGraph graph, RouteContext context)
    {
      context.Initialize(graph, excludedNodes, excludedEdges);
    }

    private sealed class RouteContext : global::GraphLayout.ElementSelection
    {
    }
  }
}
