/*
 * Collapse options for a grid: none, toward next, or toward previous.
 */
namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Toolbox
{
  public enum GridCollapseDirection
  {
    None,
    Next,
    Previous
  }
}
