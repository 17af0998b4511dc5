/*
 * Splits the nodes of a graph, optionally narrowed by node and edge filters, into a red group and
 * a blue group when the coloring from ISol passes the FxwY check, and returns a non-bipartite
 * result with empty groups otherwise. Layout and LayoutAsync each build a fresh context from the
 * current node and edge filters, then hand it to Compute. Compute reads the subgraph's coloring
 * and maps each subgraph node back to its original node. It then builds a lookup from each node to
 * the group that holds it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
#pragma warning disable 1591, 8618, 8603, CS8981

namespace GraphLayout {
public sealed class BipartiteLayouter {
    /// <summary>
    /// Backing field that the NodeStore getter creates on first read; InitializeContext passes this
    /// field itself, not the property.
    /// </summary>
    private ItemFilter<zaldaNia.Graph.INode> nodeStore;

    private ItemFilter<GraphCore.IEdge> edgeStore;
    [GraphCore.NotNull]
    public BipartiteResult Layout([GraphCore.NotNull] GraphCore.IGraph graph) {
      // Each call gets its own context, so separate calls never share selection state.
      var context = new BipartiteContext();
      InitializeContext(graph, context);
      return Compute(graph, context);
    }

    [GraphCore.NotNull]
    public Task<BipartiteResult> LayoutAsync([GraphCore.NotNull] GraphCore.IGraph graph) {
      var context = new BipartiteContext();
      InitializeContext(graph, context);
      // The context is filled on the calling thread before CVyG is invoked; only Compute runs
      // inside the delegate.
      return GraphCore.TaskRunner<BipartiteResult>.CVyG(() => Compute(graph, context));
    }
    private static BipartiteResult Compute(GraphCore.IGraph graph, BipartiteContext context) {
      try {
        // When the context's filterNodes or filterEdges flag is unset, null is passed in place of
        // that selection.
        var subgraph = new SubgraphView(graph, context.filterNodes ? context.Nodes : null, context.filterEdges ? context.Edges : null);
        var coloring = subgraph.Subgraph.ISol();
        // On a failed check the result has IsBipartite false, both groups empty and an empty
        // node-to-group map.
        if (!AlgorithmCore.PlanarityChecks.FxwY(subgraph.Subgraph, coloring)) {
          var empty = new BipartiteResult();
          empty.SetBipartite(false);
          empty.RedNodes = new NodeGroup(ListWrapper<zaldaNia.Graph.INode>.Empty);
          empty.BlueNodes = new NodeGroup(ListWrapper<zaldaNia.Graph.INode>.Empty);
          empty.NodeGroups = new ReadOnlyMap<zaldaNia.Graph.INode, NodeGroup>(new GraphCore.NodeDictionary<zaldaNia.Graph.INode, NodeGroup>());
          return empty;
        }
        var redNodes = new List<zaldaNia.Graph.INode>();
        var blueNodes = new List<zaldaNia.Graph.INode>();
        foreach (var node in subgraph.Subgraph.JPGg()) {
          // The match is by reference against PlanarityChecks.Red, so any other color value, null
          // included, puts the node in the blue group.
          if (ReferenceEquals(coloring.TSZU(node), AlgorithmCore.PlanarityChecks.Red)) {
            redNodes.Add(subgraph.ToOriginalNode(node));
          } else {
            blueNodes.Add(subgraph.ToOriginalNode(node));
          }
        }
        NodeGroup redGroup = new NodeGroup(ListWrapper<zaldaNia.Graph.INode>.FromList(redNodes));
        NodeGroup blueGroup = new NodeGroup(ListWrapper<zaldaNia.Graph.INode>.FromList(blueNodes));
        // For example, red nodes a and b with blue node c give a→redGroup, b→redGroup,
        // c→blueGroup, and all red entries share one NodeGroup instance.
        var groups = new GraphCore.NodeDictionary<zaldaNia.Graph.INode, NodeGroup>();
        foreach (var node in redNodes) groups[node] = redGroup;
        foreach (var node in blueNodes) groups[node] = blueGroup;
        var result = new BipartiteResult();
        result.SetBipartite(true);
        result.RedNodes = redGroup;
        result.BlueNodes = blueGroup;
        result.NodeGroups = new ReadOnlyMap<zaldaNia.Graph.INode, NodeGroup>(groups, context.Nodes);
        return result;
      } catch(Exception exception) {
        // Any failure is rethrown as InvalidOperationException with the same message and the
        // original as inner exception.
        throw new InvalidOperationException(exception.Message, exception);
      }
    }

    [GraphCore.NotNull]
    public ItemFilter<zaldaNia.Graph.INode> NodeStore { get {return nodeStore ??= new ItemFilter<zaldaNia.Graph.INode>();} set {nodeStore = value;} }

    [GraphCore.NotNull]
    public ItemFilter<GraphCore.IEdge> EdgeStore { get {return edgeStore ??= new ItemFilter<GraphCore.IEdge>();} set {edgeStore = value;} }

    private void InitializeContext(GraphCore.IGraph graph, BipartiteContext context) {
      context.Initialize(graph, nodeStore, edgeStore);
    }
    private sealed class BipartiteContext: ElementSelection {
      public BipartiteContext() {}
    }

    public sealed class BipartiteResult {
      internal BipartiteResult() {}

      public bool IsBipartite() {return isBipartite;}
      private bool isBipartite;
      internal void SetBipartite(bool value) {isBipartite = value;}
      [GraphCore.NotNull]
      public NodeGroup RedNodes {get;internal set;}
      [GraphCore.NotNull]
      public NodeGroup BlueNodes {get;internal set;}
      /// <summary>
      /// Maps nodes to partitions. Use to check if nodes are in the same partition.
      /// </summary>
      /// <see cref="NodeGroup.Nodes"/>;
      /// <see cref="BlueNodes"/>;
      /// <see cref="RedNodes"/>
      [GraphCore.NotNull]
      public ReadOnlyMap<zaldaNia.Graph.INode, NodeGroup> NodeGroups {get;internal set;}

      public bool AreInSameGroup([GraphCore.NotNull] zaldaNia.Graph.INode node1,[GraphCore.NotNull] zaldaNia.Graph.INode node2) {
        // NodeGroup does not overload ==, so this compares instances; because each group is a
        // single shared instance, the result is true exactly when both nodes map to the same
        // group.
        return NodeGroups[node1]==NodeGroups[node2];
      }
    }

    public sealed class NodeGroup {
      internal NodeGroup(ListWrapper<zaldaNia.Graph.INode> nodes) {Nodes = nodes;}

      [GraphCore.NotNull]
      public ListWrapper<zaldaNia.Graph.INode> Nodes {get;private set;}
    }
  }
}
