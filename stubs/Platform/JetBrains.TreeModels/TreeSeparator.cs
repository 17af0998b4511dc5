// Stand-in for the platform's value of a tree model's node that separates the nodes above it from those below (the older
// tree models); a view draws it as a line.
namespace JetBrains.TreeModels
{
  public class TreeSeparator
  {
  }
}
