// Stand-in for the platform diagramming API's graph algorithms: a depth-first walk along a graph's edges, whether a graph
// holds a node or an element, its elements, the graph filtered, the elements related to nodes (their edges and nested elements), and the transitive edges of a graph (those whose target their source reaches through other edges).
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.UI.Diagramming.API;

namespace JetBrains.UI.Diagramming
{
  public static class GraphUtils
  {
    /// <summary>Walks from the node: a node that <paramref name="enterNode"/> refuses is not walked on; from one it
    /// takes, each outgoing edge of the graph that <paramref name="followEdge"/> takes leads to its target, and then
    /// <paramref name="leaveNode"/> is told that the node is done. The caller keeps the walk from going round a
    /// cycle.</summary>
    public static void GraphDfs(IDiagramGraphNode node, IDiagramGraph graph, Func<IDiagramGraphNode, bool> enterNode,
      Func<IDiagramGraphEdge, bool> followEdge, Action<IDiagramGraphNode> leaveNode)
    {
      if (!enterNode(node))
        return;
      foreach (var edge in node.Outcoming.ToList())
        if (edge.Target != null && graph.Edges.Contains(edge) && followEdge(edge))
          GraphDfs(edge.Target, graph, enterNode, followEdge, leaveNode);
      leaveNode(node);
    }

    public static bool ContainsNode(IDiagramGraph graph, IDiagramGraphNode node) => graph.Nodes.Contains(node);

    /// <summary>How many elements, not groups, the group holds, in its nested groups too.</summary>
    public static int GetNestedItemsCount(IDiagramGroupNode group) =>
      group.NestedElements.Sum(element => element is IDiagramGroupNode nested ? GetNestedItemsCount(nested) : 1);

    /// <summary>Whether the element is one of the graph's nodes, group nodes or edges.</summary>
    public static bool Contains(IDiagramGraph graph, IDiagramGraphElement element) => Elements(graph).Contains(element);

    /// <summary>Takes out of the graph each element that the filter does not keep.</summary>
    public static void FilterGraph(IDiagramGraph graph, Func<IDiagramGraphElement, bool> keep)
    {
      foreach (var element in Elements(graph).Where(element => !keep(element)).ToList())
        graph.RemoveElement(element);
    }

    /// <summary>The graph's nodes, group nodes and edges, each once.</summary>
    public static IEnumerable<IDiagramGraphElement> Elements(IDiagramGraph graph) =>
      graph.Nodes.Cast<IDiagramGraphElement>().Concat(graph.GroupNodes).Concat(graph.Edges).Distinct().ToList();

    /// <summary>The nodes with their incoming and outgoing edges and, for a group, its nested elements with theirs, each
    /// once.</summary>
    public static ICollection<IDiagramGraphElement> GetRelatedElements(this IEnumerable<IDiagramGraphNode> nodes)
    {
      var elements = new List<IDiagramGraphElement>();
      var seen = new HashSet<IDiagramGraphElement>();
      void Add(IDiagramGraphNode node)
      {
        if (!seen.Add(node))
          return;
        elements.Add(node);
        foreach (var edge in node.Incoming.Concat(node.Outcoming))
          if (seen.Add(edge))
            elements.Add(edge);
        if (node is IDiagramGroupNode group)
          foreach (var nested in group.NestedElements.OfType<IDiagramGraphNode>())
            Add(nested);
      }
      foreach (var node in nodes)
        Add(node);
      return elements;
    }

    /// <summary>Each edge that <paramref name="shouldProcessEdge"/> takes and whose target its source also reaches
    /// through two or more such edges of the graph is handed to <paramref name="processTransitiveEdge"/>, and, unless
    /// transitive edges are included, taken out of the graph.</summary>
    public static void ProcessTransitiveEdges(IDiagramGraph graph, bool includeTransitive, Func<IDiagramGraphEdge, bool> shouldProcessEdge,
      Action<IDiagramGraphEdge> processTransitiveEdge)
    {
      var edges = graph.Edges.Where(edge => edge.Target != null && shouldProcessEdge(edge)).ToList();
      var transitive = edges.Where(edge => ReachesOtherwise(edge, edges)).ToList();
      foreach (var edge in transitive)
      {
        processTransitiveEdge(edge);
        if (!includeTransitive)
          graph.RemoveElement(edge);
      }
    }

    private static bool ReachesOtherwise(IDiagramGraphEdge direct, ICollection<IDiagramGraphEdge> edges)
    {
      var visited = new HashSet<IDiagramGraphNode> {direct.Source};
      var stack = new Stack<IDiagramGraphNode>();
      foreach (var edge in direct.Source.Outcoming.Where(edge => edge != direct && edges.Contains(edge)))
        stack.Push(edge.Target);
      while (stack.Count > 0)
      {
        var node = stack.Pop();
        if (node.Equals(direct.Target))
          return true;
        if (!visited.Add(node))
          continue;
        foreach (var edge in node.Outcoming.Where(edges.Contains))
          stack.Push(edge.Target);
      }
      return false;
    }
  }
}
