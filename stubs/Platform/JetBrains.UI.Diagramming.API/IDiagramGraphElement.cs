// Stand-in for the platform diagramming API's element of a diagram graph: a node, an edge or a group of them.
namespace JetBrains.UI.Diagramming.API
{
  public interface IDiagramGraphElement
  {
    string Name { get; }

    bool IsValid { get; set; }
  }
}
