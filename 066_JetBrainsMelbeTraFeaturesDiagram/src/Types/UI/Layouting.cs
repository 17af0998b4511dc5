/*
 * Enumerates two layout styles for the diagram: hierarchic and component.
 */
namespace JetBrains.MelbeTra.Features.Diagramming.Types.UI
{
  public enum Layouting
  {
    Hierarchic,
    Component
  }
}
