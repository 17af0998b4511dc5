/*
 * Clusters a graph by running a host algorithm over a filtered view of it, then turns each
 * returned cluster back into sets of the caller's own nodes and edges. A caller sets exclusion
 * filters, optional per-node data, per-edge weights and an iteration count. Cluster or
 * ClusterAsync then fills a fresh ClusterContext from these settings. Analyze builds a
 * SubgraphView from that context, runs AlgorithmHost.vxew on view.Subgraph and maps each result
 * back through the same view. Filters and data maps are read while the context is prepared, but
 * Iterations is read later, inside Analyze.
 */
namespace GraphLayout
{
  public class ClusterAnalyzer
  {
    /// <summary>
    /// Backing field for NodeData. It stays null until the property is read or set, and
    /// PrepareContext hands it to CopyMapperValues exactly as it is.
    /// </summary>
    private global::GraphLayout.DataMap<global::zaldaNia.Graph.INode, object> nodeData;

    private global::GraphLayout.DataMap<global::GraphCore.IEdge, double> edgeWeights;

    private global::GraphLayout.ItemFilter<global::zaldaNia.Graph.INode> excludedNodes;

    private global::GraphLayout.ItemFilter<global::GraphCore.IEdge> excludedEdges;

    /// <summary>
    /// Passed unchanged to the clustering call in Analyze; there is no range check, so zero or
    /// negative values reach it as given.
    /// </summary>
    private int iterations = 3;

    [global::System.ComponentModel.DefaultValue(3)]
    public int Iterations
    {
      get
      {
        return iterations;
      }
      set
      {
        iterations = value;
      }
    }

    /// <summary>
    /// Created empty on first read. The setter rejects null with ArgumentNullException, so once
    /// either accessor has run, the field is non-null.
    /// </summary>
    [global::GraphCore.NotNull]
    public global::GraphLayout.DataMap<global::zaldaNia.Graph.INode, object> NodeData
    {
      get
      {
        return nodeData ?? (nodeData = new global::GraphLayout.DataMap<global::zaldaNia.Graph.INode, object>());
      }
      set
      {
        if ((value == null))
        {
          throw new global::System.ArgumentNullException("value");
        }

        nodeData = value;
      }
    }

    /// <summary>
    /// Uses the same lazy creation and null rejection as NodeData. PrepareContext passes these
    /// weights together with context.Edges to CopyMapperValues before any use.
    /// </summary>
    [global::GraphCore.NotNull]
    public global::GraphLayout.DataMap<global::GraphCore.IEdge, double> EdgeWeights
    {
      get
      {
        return edgeWeights ?? (edgeWeights = new global::GraphLayout.DataMap<global::GraphCore.IEdge, double>());
      }
      set
      {
        if ((value == null))
        {
          throw new global::System.ArgumentNullException("value");
        }

        edgeWeights = value;
      }
    }

    /// <summary>
    /// Groups is set once, in the constructor, from the sequence Analyze produces, with one
    /// ElementSet per returned cluster. Its setter is private, so callers only read it.
    /// </summary>
    public sealed class ClusterResult
    {
      private global::GraphLayout.ListWrapper<global::GraphLayout.ElementSet> groups;

      internal ClusterResult(global::System.Collections.Generic.IEnumerable<global::GraphLayout.ElementSet> sets)
      {
        Groups = global::GraphLayout.ListWrapper<global::GraphLayout.ElementSet>.FromEnumerable(sets);
      }

      [global::GraphCore.NotNull]
      public global::GraphLayout.ListWrapper<global::GraphLayout.ElementSet> Groups
      {
        get
        {
          return groups;
        }
        private set
        {
          groups = value;
        }
      }
    }

    /// <summary>
    /// Prepares a new context on the calling thread and analyzes it at once. Failures inside
    /// Analyze come out as InvalidOperationException, while errors raised in PrepareContext
    /// propagate unwrapped.
    /// </summary>
    [global::GraphCore.NotNull]
    public ClusterResult Cluster([global::GraphCore.NotNull] global::GraphCore.IGraph graph)
    {
      var context = new ClusterContext();
      PrepareContext(graph, context);
      return Analyze(graph, context);
    }

    /// <summary>
    /// PrepareContext runs synchronously before the task exists, so errors from it are thrown by
    /// this call itself. Only Analyze goes into the delegate given to
    /// TaskRunner&lt;ClusterResult&gt;.CVyG.
    /// </summary>
    [global::GraphCore.NotNull]
    public global::System.Threading.Tasks.Task<ClusterResult> ClusterAsync([global::GraphCore.NotNull] global::GraphCore.IGraph graph)
    {
      var context = new ClusterContext();
      PrepareContext(graph, context);
      return global::GraphCore.TaskRunner<ClusterResult>.CVyG(() => Analyze(graph, context));
    }

    /// <summary>
    /// Node and edge filters are handed to SubgraphView only when the matching context flag is set;
    /// otherwise null is passed. A data provider is built only for a map PrepareContext left
    /// non-null, and the algorithm receives null in its place otherwise.
    /// </summary>
    private ClusterResult Analyze(global::GraphCore.IGraph graph, ClusterContext context)
    {
      global::GraphLayout.SubgraphView view = null;
      try
      {
        view = new global::GraphLayout.SubgraphView(graph, context.filterNodes ? context.Nodes : null, context.filterEdges ? context.Edges : null);

        // The algorithm's result is cast to IList<object>, and each element is cast to
        // PathSubgraph. An element of any other type makes the cast throw, and the catch below
        // wraps that exception.
        return new ClusterResult(
          global::System.Linq.Enumerable.Select<object, global::GraphLayout.ElementSet>(
            (global::System.Collections.Generic.IList<object>)global::AlgorithmCore.AlgorithmHost.vxew(view.Subgraph, iterations, !(context.nodeDataMap is null) ? view.AsDataProvider<global::zaldaNia.Graph.INode, object>(context.nodeDataMap) : null, !(context.edgeWeightMap is null) ? view.AsDataProvider<global::GraphCore.IEdge, double>(context.edgeWeightMap) : null),
            cluster => CreateElementSet((global::AlgorithmCore.PathSubgraph)cluster, view)));
      }
      catch (global::System.Exception exception)
      {
        // Every exception, cast failures included, is rethrown as InvalidOperationException with
        // the same message and the original as inner exception.
        throw new global::System.InvalidOperationException(exception.Message, exception);
      }
    }

    /// <summary>
    /// Builds an ElementSet from three lists taken from the PathSubgraph: nodes from Sx01 and two
    /// edge lists from Rx0A and hx0p. Each item is mapped back through the view that produced the
    /// subgraph, so the set refers to items of the caller's graph.
    /// </summary>
    private global::GraphLayout.ElementSet CreateElementSet(global::AlgorithmCore.PathSubgraph subgraph, global::GraphLayout.SubgraphView view)
    {
      return new global::GraphLayout.ElementSet(
        global::GraphLayout.ListWrapper<global::zaldaNia.Graph.INode>.FromEnumerable(global::System.Linq.Enumerable.Select<global::AlgorithmCore.NodeRef, global::zaldaNia.Graph.INode>((global::System.Collections.Generic.IEnumerable<global::AlgorithmCore.NodeRef>)subgraph.Sx01(), nodeRef => view.ToOriginalNode(nodeRef))),
        global::GraphLayout.ListWrapper<global::GraphCore.IEdge>.FromEnumerable(global::System.Linq.Enumerable.Select<global::zaldaNia.Algorithms.Edge, global::GraphCore.IEdge>((global::System.Collections.Generic.IEnumerable<global::zaldaNia.Algorithms.Edge>)subgraph.Rx0A(), edge => view.ToOriginalEdge(edge))),
        global::GraphLayout.ListWrapper<global::GraphCore.IEdge>.FromEnumerable(global::System.Linq.Enumerable.Select<global::zaldaNia.Algorithms.Edge, global::GraphCore.IEdge>((global::System.Collections.Generic.IEnumerable<global::zaldaNia.Algorithms.Edge>)subgraph.hx0p(), edge => view.ToOriginalEdge(edge))));
    }

    /// <summary>
    /// Created lazily on first read, but the setter accepts null. PrepareContext reads the backing
    /// field, so a filter that was never read or set reaches Initialize as null.
    /// </summary>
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

    /// <summary>
    /// Behaves like ExcludedNodes, for edges: lazy creation, null accepted, backing field read by
    /// PrepareContext.
    /// </summary>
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
    /// Initialize runs before the two CopyMapperValues calls, which take context.Nodes and
    /// context.Edges as arguments.
    /// </summary>
    private void PrepareContext(global::GraphCore.IGraph graph, ClusterContext context)
    {
      context.Initialize(graph, excludedNodes, excludedEdges);
      context.nodeDataMap = global::GraphLayout.MappingExtensions.CopyMapperValues<global::zaldaNia.Graph.INode, object>(nodeData, context.Nodes);
      context.edgeWeightMap = global::GraphLayout.MappingExtensions.CopyMapperValues<global::GraphCore.IEdge, double>(edgeWeights, context.Edges);
    }

    /// <summary>
    /// Adds the two per-run data maps to the inherited selection. Analyze treats a null map as
    /// absent data and passes null to the algorithm.
    /// </summary>
    private sealed class ClusterContext : global::GraphLayout.ElementSelection
    {
      public global::GraphCore.EdgeBoundMap<global::zaldaNia.Graph.INode, object> nodeDataMap;

      public global::GraphCore.EdgeBoundMap<global::GraphCore.IEdge, double> edgeWeightMap;
    }
  }
}
