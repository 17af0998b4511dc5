// Stand-in for the platform diagramming API's node of a diagram graph, with the edges that end and start at it.
using System.Collections.Generic;
using System.IO;

namespace JetBrains.UI.Diagramming.API
{
  public interface IDiagramGraphNode : IDiagramGraphElement
  {
    ICollection<IDiagramGraphEdge> Incoming { get; }

    ICollection<IDiagramGraphEdge> Outcoming { get; }

    /// <summary>Writes the node for reading.</summary>
    void Dump(TextWriter writer);
  }
}
