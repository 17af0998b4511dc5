// Stand-in for the platform diagramming API's plain diagram graph, with no elements of its own kind.
namespace JetBrains.UI.Diagramming
{
  public class SimpleDiagramGraph : DiagramGraphBase
  {
  }
}
