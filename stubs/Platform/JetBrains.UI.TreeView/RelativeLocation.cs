// Stand-in for the platform's place of a drop next to a node of a tree view: before it, after it or into it.
namespace JetBrains.UI.TreeView
{
  public enum RelativeLocation
  {
    Before,
    After,
    Into
  }
}
