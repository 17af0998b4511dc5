// Stand-in for the platform diagramming API's edge of a diagram graph; its target may be missing.
namespace JetBrains.UI.Diagramming.API
{
  public interface IDiagramGraphEdge : IDiagramGraphElement
  {
    IDiagramGraphNode Source { get; }

    IDiagramGraphNode Target { get; }
  }
}
