// Stand-in for the platform diagramming API's helpers of a view graph: whether it holds a node, a group or an edge, and
// an edge taken off the node it starts or ends at, the groups that hold an element.
using System.Collections.Generic;
using System.Linq;
using JetBrains.UI.Diagramming.API;

namespace JetBrains.UI.Diagramming
{
  public static class ViewModelGraphExtensions
  {
    public static bool ContainsNode(this IDiagramGraph graph, IDiagramGraphNode node) => graph.Nodes.Contains(node);

    public static bool ContainsEdge(this IDiagramGraph graph, IDiagramGraphEdge edge) => graph.Edges.Contains(edge);

    /// <summary>True for one of the graph's nodes or group nodes.</summary>
    public static bool ContainsNodeOrGroup(this IDiagramGraph graph, IDiagramGraphNode node) =>
      graph.ContainsNode(node) || graph.GroupNodes.Contains(node);

    /// <summary>Adds the groups that hold the element, from its own group up to the top.</summary>
    public static void GetParentsChain(this IDiagramGraph graph, IDiagramGraphElement element, ICollection<IDiagramGroupNode> parents)
    {
      for (var parent = graph.GetImmediateParent(element); parent != null; parent = graph.GetImmediateParent(parent))
        parents.Add(parent);
    }

    /// <summary>Takes the edge out of the node's incoming and outgoing edges.</summary>
    public static void RemoveEdge(this IDiagramGraphNode node, IDiagramGraphEdge edge)
    {
      node.Incoming.Remove(edge);
      node.Outcoming.Remove(edge);
    }
  }
}
