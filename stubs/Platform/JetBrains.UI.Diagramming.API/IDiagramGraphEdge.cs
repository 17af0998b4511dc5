// Stand-in for the platform diagramming API's edge of a diagram graph; its target may be missing.
using System.IO;

namespace JetBrains.UI.Diagramming.API
{
  public interface IDiagramGraphEdge : IDiagramGraphElement
  {
    IDiagramGraphNode Source { get; }

    IDiagramGraphNode Target { get; }

    /// <summary>Writes the edge for reading.</summary>
    void Dump(TextWriter writer);
  }
}
