// Stand-in for the platform diagramming API's descriptor of a diagram shown in a window: what a viewer hands back of the
// diagram it opened (its graph, view and actions are the implementation's).
namespace JetBrains.UI.Diagramming.API
{
  public interface IDiagramDescriptor
  {
  }
}
