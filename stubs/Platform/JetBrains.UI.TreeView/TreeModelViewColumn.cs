// Stand-in for the platform's column of the older view of a tree model: the type that the visitors of a view's cells name.
namespace JetBrains.UI.TreeView
{
  public class TreeModelViewColumn
  {
  }
}
