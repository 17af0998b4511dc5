// Stand-in for the platform diagramming API's kind of a diagram element: as it was, new or gone since the graph was
// saved, part of a diff, an edge.
namespace JetBrains.UI.Diagramming
{
  public enum ElementKind
  {
    Default,
    New,
    Removed,
    Deleted,
    Diff,
    Edge
  }
}
