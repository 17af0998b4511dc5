// Stand-in for the platform diagramming API's diagram graph: an added edge is also added to its source's outgoing and
// its target's incoming edges; removing a node or an edge takes it out of the graph only. Group nodes are the group
// nodes among the nodes and the custom elements; the hierarchy map holds the parent of each grouped element.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.UI.Diagramming.API;

namespace JetBrains.UI.Diagramming
{
  public class DiagramGraphBase : IDiagramGraph
  {
    protected readonly List<IDiagramGraphNode> myNodes = new List<IDiagramGraphNode>();
    protected readonly List<IDiagramGraphEdge> myEdges = new List<IDiagramGraphEdge>();
    protected readonly Dictionary<object, IDiagramGraphElement> myCustomElements = new Dictionary<object, IDiagramGraphElement>();

    public ICollection<IDiagramGraphNode> Nodes => myNodes;

    public ICollection<IDiagramGraphEdge> Edges => myEdges;

    public Dictionary<object, IDiagramGraphElement> CustomElements => myCustomElements;

    public Dictionary<IDiagramGraphElement, IDiagramGroupNode> HierarchyMap { get; } = new Dictionary<IDiagramGraphElement, IDiagramGroupNode>();

    public virtual IEnumerable<IDiagramGroupNode> GroupNodes =>
      myNodes.OfType<IDiagramGroupNode>().Concat(myCustomElements.Values.OfType<IDiagramGroupNode>()).Distinct();

    public int GroupingDepth { get; set; }

    public virtual void AddNode(IDiagramGraphNode node)
    {
      if (!myNodes.Contains(node))
        myNodes.Add(node);
    }

    public virtual void AddEdge(IDiagramGraphEdge edge)
    {
      if (myEdges.Contains(edge))
        return;
      myEdges.Add(edge);
      if (!edge.Source.Outcoming.Contains(edge))
        edge.Source.Outcoming.Add(edge);
      if (edge.Target != null && !edge.Target.Incoming.Contains(edge))
        edge.Target.Incoming.Add(edge);
    }

    public virtual bool RemoveNode(IDiagramGraphNode node) => myNodes.Remove(node);

    public virtual bool RemoveEdge(IDiagramGraphEdge edge) => myEdges.Remove(edge);

    public void AddElement(IDiagramGraphElement element)
    {
      if (element is IDiagramGraphNode node)
        AddNode(node);
      else if (element is IDiagramGraphEdge edge)
        AddEdge(edge);
    }

    public bool RemoveElement(IDiagramGraphElement element)
    {
      if (element is IDiagramGraphNode node)
        return RemoveNode(node);
      return element is IDiagramGraphEdge edge && RemoveEdge(edge);
    }

    public IDiagramGroupNode GetImmediateParent(IDiagramGraphElement element) =>
      HierarchyMap.TryGetValue(element, out var parent) ? parent : null;

    /// <summary>A graph of the same nodes, edges, custom elements and grouping.</summary>
    public virtual IDiagramGraph Clone()
    {
      var clone = new DiagramGraphBase();
      clone.myNodes.AddRange(myNodes);
      clone.myEdges.AddRange(myEdges);
      foreach (var pair in myCustomElements)
        clone.myCustomElements.Add(pair.Key, pair.Value);
      foreach (var pair in HierarchyMap)
        clone.HierarchyMap.Add(pair.Key, pair.Value);
      clone.GroupingDepth = GroupingDepth;
      return clone;
    }

    public virtual void Dump(TextWriter writer)
    {
      foreach (var node in myNodes)
        node.Dump(writer);
      foreach (var edge in myEdges)
        edge.Dump(writer);
    }
  }
}
