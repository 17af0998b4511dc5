// Stand-in for the platform's colour scheme of the older view of a tree model: the type its column header renderers take.
namespace JetBrains.UI.TreeView
{
  public class TreeModelViewColorScheme
  {
  }
}
