// Stand-in for the platform diagramming API's diagram graph: its nodes and edges, the group nodes that a grouping made
// (kept under the objects they stand for in CustomElements) and the parent of each grouped element.
using System.Collections.Generic;
using System.IO;

namespace JetBrains.UI.Diagramming.API
{
  public interface IDiagramGraph
  {
    ICollection<IDiagramGraphNode> Nodes { get; }

    ICollection<IDiagramGraphEdge> Edges { get; }

    /// <summary>Adds a node or an edge.</summary>
    void AddElement(IDiagramGraphElement element);

    /// <summary>Removes a node or an edge; false when the graph doesn't hold it.</summary>
    bool RemoveElement(IDiagramGraphElement element);

    Dictionary<object, IDiagramGraphElement> CustomElements { get; }

    IEnumerable<IDiagramGroupNode> GroupNodes { get; }

    /// <summary>The group that holds the element, or null.</summary>
    IDiagramGroupNode GetImmediateParent(IDiagramGraphElement element);

    IDiagramGraph Clone();

    /// <summary>One more than the highest level of a group node.</summary>
    int GroupingDepth { get; set; }

    void Dump(TextWriter writer);
  }
}
