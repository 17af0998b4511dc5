/*
 * Splits a graph, optionally narrowed by node and edge filters, into partitions and records which
 * edges and nodes belong to each. ComponentSplitter.Hx3m assigns component indices to edges and
 * flags to nodes. Each component becomes one partition built from its edges' endpoints, and each
 * node whose edges all satisfy UPhC becomes a singleton partition. Incoming edges of unflagged
 * nodes that pass Lx6A are then added to that node's partition. The result maps edges to
 * partitions and indices, lists the flagged nodes, and gives each node the list of partitions
 * containing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
#pragma warning disable 1591, 8618, 8603, CS8981

namespace GraphLayout {
public class PartitionedLayouter {
    /// <summary>
    /// Backing field created by the NodeStore getter on first read; InitializeContext passes this
    /// field itself, not the property.
    /// </summary>
    private ItemFilter<zaldaNia.Graph.INode> nodeStore;

    private ItemFilter<GraphCore.IEdge> edgeStore;

    [GraphCore.NotNull]
    public LayoutResult Layout([GraphCore.NotNull] GraphCore.IGraph graph) {
      var context = new LayoutContext();
      InitializeContext(graph, context);
      return ComputePartitions(graph, context);
    }

    [GraphCore.NotNull]
    public Task<LayoutResult> LayoutAsync([GraphCore.NotNull] GraphCore.IGraph graph) {
      var context = new LayoutContext();
      InitializeContext(graph, context);
      // The context is filled on the calling thread before CVyG is invoked; only ComputePartitions
      // runs inside the delegate.
      return GraphCore.TaskRunner<LayoutResult>.CVyG(() => ComputePartitions(graph, context));
    }

    private static LayoutResult ComputePartitions(GraphCore.IGraph graph, LayoutContext context) {
      try {
        var subgraph = new SubgraphView(graph, context.filterNodes ? context.Nodes : null, context.filterEdges ? context.Edges : null);
        var componentIndices = new GraphCore.NodeDictionary<GraphCore.IEdge, int>();
        // -1 is passed to p3YL; the first loop below treats any negative index as belonging to no
        // component and skips the edge.
        componentIndices.p3YL(-1);
        var nodeFlags = new GraphCore.NodeDictionary<zaldaNia.Graph.INode, bool>();
        zaldaNia.Algorithms.Graph innerGraph = subgraph.Subgraph;
        // Hx3m writes through providers over componentIndices and nodeFlags, so those two
        // dictionaries hold its per-edge indices and per-node flags afterwards.
        int componentCount = AlgorithmCore.ComponentSplitter.Hx3m(innerGraph, MappingExtensions.ToEdgeProvider<int>(subgraph, componentIndices), MappingExtensions.ToNodeProvider<bool>(subgraph, nodeFlags));
        // All on an empty edge sequence is true, so a node with no edges in the subgraph is
        // counted here as well.
        int detachedCount = innerGraph.JPGg().Count(node => node.USoA().All(edge => edge.UPhC()));
        // Slots 0 to componentCount-1 hold components, the rest hold singletons; for example 3
        // components and 2 detached nodes give total 5 with singletons at slots 3 and 4.
        int total = componentCount + detachedCount;
        var edgeLists = new List<GraphCore.IEdge>[total];
        var nodeLists = new List<zaldaNia.Graph.INode>[total];
        var nodeSets = new ISet<zaldaNia.Graph.INode>[total];
        var frontierLists = new List<zaldaNia.Graph.INode>[total];
        var parts = new PartitionInfo[total];
        var edgeParts = new GraphCore.NodeDictionary<GraphCore.IEdge, PartitionInfo>();
        foreach (var edge in context.Edges) {
          int index = componentIndices[edge];
          if (index < 0) continue;
          if (edgeLists[index] == null) edgeLists[index] = new List<GraphCore.IEdge>();
          edgeLists[index].Add(edge);
          if (nodeLists[index] == null) {
            nodeLists[index] = new List<zaldaNia.Graph.INode>();
            nodeSets[index] = new HashSet<zaldaNia.Graph.INode>();
            frontierLists[index] = new List<zaldaNia.Graph.INode>();
          }
          var source = GraphCore.EdgeEndpoints.GetSourceIndex(edge);
          // HashSet.Add returns false for a node already seen, so an endpoint shared by many edges
          // is listed once per partition, and flagged endpoints also enter the frontier.
          if (nodeSets[index].Add(source)) {
            nodeLists[index].Add(source);
            if (nodeFlags[source]) frontierLists[index].Add(source);
          }
          var target = GraphCore.EdgeEndpoints.GetTargetIndex(edge);
          if (nodeSets[index].Add(target)) {
            nodeLists[index].Add(target);
            if (nodeFlags[target]) frontierLists[index].Add(target);
          }
          if (parts[index] == null) {
            parts[index] = new PartitionInfo();
          }
          // Every edge of one component maps to the same PartitionInfo instance.
          edgeParts[edge] = parts[index];
        }
        int next = componentCount;
        // next starts at componentCount and relies on this loop finding exactly the nodes counted
        // in detachedCount to fill slots up to total; singletons get an empty edge list and no
        // frontier list.
        foreach (var node in context.Nodes) {
          if (subgraph.ToSubNode(node).USoA().All(edge => edge.UPhC())) {
            parts[next] = new PartitionInfo();
            nodeLists[next] = new List<zaldaNia.Graph.INode>(1){node};
            nodeSets[next] = new HashSet<zaldaNia.Graph.INode>{node};
            edgeLists[next] = new List<GraphCore.IEdge>();
            ++next;
          }
        }
        for (int index = 0; index < total; ++index) {
          var nodes = nodeLists[index];
          var edges = edgeLists[index];
          // The query is lazy and is enumerated both by AddRange and by the loop below.
          var outerEdges = nodes.Where(node => !nodeFlags[node])
            .SelectMany(node => graph.D0lF(node, GraphCore.EdgeDirection.Incoming)
              .Where(edge => subgraph.ToSubEdge(edge) != null && GraphCore.EdgeEndpoints.Lx6A(edge)));
          edges.AddRange(outerEdges);
          foreach (var edge in outerEdges) {
            edgeParts[edge] = parts[index];
            // Later slots overwrite earlier entries, so an edge added from two partitions ends
            // with the higher index.
            componentIndices[edge] = index;
          }
        }
        var nodeParts = new GraphCore.NodeDictionary<zaldaNia.Graph.INode, List<PartitionInfo>>();
        for (int index = 0; index < total; ++index)  {
          var part = parts[index];
          var frontier = frontierLists[index];
          // Null or empty lists become Empty; singleton partitions never get a frontier list, so
          // their Frontier is Empty.
          part.Frontier = frontier != null && frontier.Any() ? ListWrapper<zaldaNia.Graph.INode>.FromList(frontier) : ListWrapper<zaldaNia.Graph.INode>.Empty;
          var edges = edgeLists[index];
          part.Edges = edges != null && edges.Any() ? ListWrapper<GraphCore.IEdge>.FromList(edges) : ListWrapper<GraphCore.IEdge>.Empty;
          var nodes = nodeLists[index];
          part.Nodes = nodes != null && nodes.Any() ? ListWrapper<zaldaNia.Graph.INode>.FromList(nodes) : ListWrapper<zaldaNia.Graph.INode>.Empty;
          if (nodes != null && nodes.Any()) {
            foreach (var node in nodes) {
              // A node that lies in several partitions collects each of them, in slot order.
              var list = nodeParts[node];
              if (list == null) list = nodeParts[node] = new List<PartitionInfo>();
              list.Add(part);
            }
          }
        }
        // NodeSet comes from nodeFlags, not from partition membership.
        return new LayoutResult(nodeParts) {Parts = ListWrapper<PartitionInfo>.FromList(parts), EdgeParts = new ReadOnlyMap<GraphCore.IEdge, PartitionInfo>(edgeParts), EdgeIndex = new ReadOnlyMap<GraphCore.IEdge, int>(componentIndices), NodeSet = ListWrapper<zaldaNia.Graph.INode>.FromPredicate(nodeFlags)};
      } catch(Exception exception) {
        throw new InvalidOperationException(exception.Message, exception);
      }
    }

    [GraphCore.NotNull]
    public ItemFilter<zaldaNia.Graph.INode> NodeStore { get {return nodeStore ??= new ItemFilter<zaldaNia.Graph.INode>();} set {nodeStore = value;} }

    [GraphCore.NotNull]
    public ItemFilter<GraphCore.IEdge> EdgeStore { get {return edgeStore ??= new ItemFilter<GraphCore.IEdge>();} set {edgeStore = value;} }

    private void InitializeContext(GraphCore.IGraph graph, LayoutContext context) {
      context.Initialize(graph, nodeStore, edgeStore);
    }
    private sealed class LayoutContext: ElementSelection {
      public LayoutContext() {}
    }

    public sealed class LayoutResult {
      private readonly GraphCore.NodeDictionary<zaldaNia.Graph.INode, List<PartitionInfo>> nodeParts;

      internal LayoutResult(GraphCore.NodeDictionary<zaldaNia.Graph.INode, List<PartitionInfo>> nodeParts) {this.nodeParts = nodeParts;}

      [GraphCore.NotNull]
      public ReadOnlyMap<GraphCore.IEdge, int> EdgeIndex {get;set;}
      [GraphCore.NotNull]
      public ReadOnlyMap<GraphCore.IEdge, PartitionInfo> EdgeParts {get;set;}
      [GraphCore.NotNull]
      public ListWrapper<PartitionInfo> Parts {get;set;}
      [GraphCore.NotNull]
      public ListWrapper<zaldaNia.Graph.INode> NodeSet {get;set;}

      [GraphCore.NotNull]
      public ListWrapper<PartitionInfo> GetParts([GraphCore.NotNull] zaldaNia.Graph.INode node) {
        // Nodes that belong to no partition get Empty rather than null.
        var list = this.nodeParts[node];
        if (list == null) return ListWrapper<PartitionInfo>.Empty;
        if (!list.Any()) return ListWrapper<PartitionInfo>.Empty;
        return ListWrapper<PartitionInfo>.FromList(list);
      }
      public bool ContainsNode([GraphCore.NotNull] zaldaNia.Graph.INode node) {
        // This is true only for flagged nodes, so a node can belong to partitions and still return
        // false.
        return NodeSet.Contains(node);
      }

    }

    /// <summary>
    /// Its properties are filled in ComputePartitions after all slots are built.
    /// </summary>
    public sealed class PartitionInfo {
      internal PartitionInfo() {}

      [GraphCore.NotNull]
      public ListWrapper<GraphCore.IEdge> Edges {get;internal set;}
      [GraphCore.NotNull]
      public ListWrapper<zaldaNia.Graph.INode> Nodes {get;internal set;}
      [GraphCore.NotNull]
      public ListWrapper<zaldaNia.Graph.INode> Frontier {get;internal set;}
    }
  }
}
