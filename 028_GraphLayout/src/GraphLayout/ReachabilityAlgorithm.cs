using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
  /// <summary>
  /// Determines the nodes that can be reached from a set of start nodes.
  /// </summary>
  public class ReachabilityAlgorithm
  {
    private ItemFilter<INode> startNodes;
    private int maximumDepth;
    private ItemFilter<INode> excludedNodes;
    private ItemFilter<IEdge> excludedEdges;
    private EdgeDirection direction = EdgeDirection.Undirected;

    /// <summary>
    /// Gets or sets the collection of start nodes. Must not be <code>null</code>.
    /// </summary>
    [NotNull]
    public ItemFilter<INode> StartNodes
    {
      get { return startNodes ?? (startNodes = new ItemFilter<INode>()); }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }
        startNodes = value;
      }
    }

    /// <summary>
    /// Gets or sets the maximum depth of the search. A value of zero or less means no bounds.
    /// </summary>
    [DefaultValue(0)]
    public int MaximumDepth
    {
      get { return maximumDepth; }
      set { maximumDepth = value; }
    }

    /// <summary>
    /// Gets or sets the direction in which edges are followed during the search.
    /// </summary>
    [DefaultValue(EdgeDirection.Undirected)]
    public EdgeDirection Direction
    {
      get { return direction; }
      set
      {
        if (value != EdgeDirection.Both
            && value != EdgeDirection.Predecessor
            && value != EdgeDirection.Successor
            && value != EdgeDirection.Undirected)
        {
          throw new ArgumentException("Direction must be one of Predecessor, Successor, Both, or Undirected", "value");
        }
        direction = value;
      }
    }

    /// <summary>
    /// Gets or sets the nodes that are not taken into account.
    /// </summary>
    [NotNull]
    public ItemFilter<INode> ExcludedNodes
    {
      get { return excludedNodes ?? (excludedNodes = new ItemFilter<INode>()); }
      set { excludedNodes = value; }
    }

    /// <summary>
    /// Gets or sets the edges that are not taken into account.
    /// </summary>
    [NotNull]
    public ItemFilter<IEdge> ExcludedEdges
    {
      get { return excludedEdges ?? (excludedEdges = new ItemFilter<IEdge>()); }
      set { excludedEdges = value; }
    }

    /// <summary>
    /// Performs the actual computation.
    /// </summary>
    /// <param name="graph">the input graph; it determines the nodes and edges to traverse</param>
    /// <returns>the reached nodes encapsulated in a <see cref="TraversalResult"/> instance.</returns>
    /// <exception cref="InvalidOperationException">will be thrown if the action cannot be performed</exception>
    [NotNull]
    public TraversalResult Find([NotNull] IGraph graph)
    {
      var context = new TraversalContext();
      Prepare(graph, context);
      return Execute(graph, context, Direction);
    }

    /// <summary>
    /// Performs the actual computation in a parallel manner.
    /// </summary>
    /// <param name="graph">the input graph; it determines the nodes and edges to traverse</param>
    /// <returns>a <see cref="Task"/> that holds the result of the actual computation encapsulated in a
    /// <see cref="TraversalResult"/> instance.</returns>
    /// <exception cref="InvalidOperationException">if no start nodes are specified</exception>
    [NotNull]
    public Task<TraversalResult> FindAsync([NotNull] IGraph graph)
    {
      var context = new TraversalContext();
      Prepare(graph, context);
      return TaskRunner<TraversalResult>.Run(() => Execute(graph, context, Direction));
    }

    private void Prepare(IGraph graph, TraversalContext context)
    {
      context.Initialize(graph, excludedNodes, excludedEdges);
      // A start node filter with no criteria is rejected here, before any traversal, so both Find
      // and FindAsync fail synchronously.
      if (startNodes == null || !startNodes.HasFilters())
      {
        throw new InvalidOperationException("StartNodes have to be specified.");
      }
      // Start nodes are taken from all graph nodes through the filter, so they are kept in the
      // start list even when they are otherwise excluded.
      context.StartNodeList = startNodes.ApplyExcludes(graph.GetNodes()).ToList();
    }

    private TraversalResult Execute(IGraph graph, TraversalContext context, EdgeDirection edgeDirection)
    {
      // Both is computed as two separate directed searches, successors first, then predecessors
      // not already found, so a node reached only via a mixed path (forward then backward) is not
      // included.
      if (edgeDirection == EdgeDirection.Both)
      {
        ListWrapper<INode> successors = Execute(graph, context, EdgeDirection.Successor).Nodes;
        ListWrapper<INode> predecessors = Execute(graph, context, EdgeDirection.Predecessor).Nodes;
        var seenNodes = new NodeSet<INode>(successors);
        var traversedNodes = new List<INode>(successors);
        foreach (INode node in predecessors)
        {
          if (!seenNodes.Contains(node))
          {
            seenNodes.Add(node);
            traversedNodes.Add(node);
          }
        }
        return new TraversalResult { Nodes = ListWrapper<INode>.FromList(traversedNodes) };
      }

      // A non-positive MaximumDepth becomes the node count, which is enough levels for any
      // shortest path in the graph.
      int maxDepth = MaximumDepth > 0 ? MaximumDepth : graph.GetNodes().Count;
      // Start nodes are marked visited up front, so they are never reported as reached even if a
      // cycle leads back to them.
      var visitedNodes = new HashSet<INode>(context.StartNodeList);
      var nextNodes = new List<INode>(context.StartNodeList);
      var adjacentEdges = new Dictionary<INode, List<IEdge>>();
      foreach (IEdge edge in context.Edges)
      {
        // Edges are indexed by the endpoint from which they may be followed; Predecessor indexes
        // by target so traversal runs against edge direction.
        switch (edgeDirection)
        {
          case EdgeDirection.Predecessor:
            AddAdjacentEdge(adjacentEdges, EdgeEndpoints.GetTargetIndex(edge), edge);
            break;
          case EdgeDirection.Successor:
            AddAdjacentEdge(adjacentEdges, EdgeEndpoints.GetSourceIndex(edge), edge);
            break;
          case EdgeDirection.Undirected:
            AddAdjacentEdge(adjacentEdges, EdgeEndpoints.GetSourceIndex(edge), edge);
            AddAdjacentEdge(adjacentEdges, EdgeEndpoints.GetTargetIndex(edge), edge);
            break;
        }
      }

      var reachedNodes = new List<INode>();
      try
      {
        // Each loop pass expands one breadth-first level and consumes one unit of depth, e.g.
        // MaximumDepth 2 reports nodes at distance 1 and 2.
        while (nextNodes.Count > 0 && maxDepth > 0)
        {
          List<INode> nodesOfLastLevel = nextNodes;
          nextNodes = new List<INode>();
          foreach (INode node in nodesOfLastLevel)
          {
            List<IEdge> edges;
            if (!adjacentEdges.TryGetValue(node, out edges))
            {
              continue;
            }
            foreach (IEdge edge in edges)
            {
              // The opposite endpoint is the next node regardless of direction, because the
              // adjacency index already restricts which edges apply.
              INode target = EdgeEndpoints.GetOpposite(edge, node) as INode;
              // HashSet.Add returns false for already visited nodes, so each node is reported
              // once, at its first (shortest) level.
              if (visitedNodes.Add(target))
              {
                reachedNodes.Add(target);
                nextNodes.Add(target);
              }
            }
          }
          maxDepth--;
        }
      }
      catch (Exception ex)
      {
        throw new InvalidOperationException(ex.Message, ex);
      }
      return new TraversalResult { Nodes = ListWrapper<INode>.FromList(reachedNodes) };
    }

    private void AddAdjacentEdge(Dictionary<INode, List<IEdge>> adjacentEdges, INode node, IEdge edge)
    {
      // A null endpoint means the edge ends at something other than a node, which this traversal
      // cannot follow.
      if (node == null)
      {
        throw new InvalidGraphException("Graph contains edge to edge connections");
      }
      List<IEdge> edges;
      if (!adjacentEdges.TryGetValue(node, out edges))
      {
        edges = new List<IEdge>();
        adjacentEdges.Add(node, edges);
      }
      edges.Add(edge);
    }

    private sealed class TraversalContext : ElementSelection
    {
      public List<INode> StartNodeList;
    }

    /// <summary>
    /// The result of a reachability search.
    /// </summary>
    public sealed class TraversalResult
    {
      private ListWrapper<INode> nodes;

      internal TraversalResult()
      {
      }

      /// <summary>
      /// Gets the nodes that have been reached.
      /// </summary>
      [NotNull]
      public ListWrapper<INode> Nodes
      {
        get { return nodes; }
        internal set { nodes = value; }
      }
    }
  }
}
