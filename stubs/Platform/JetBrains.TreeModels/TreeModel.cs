// Stand-in for the platform's model of a tree that a tree view shows (the older tree models).
namespace JetBrains.TreeModels
{
  public abstract class TreeModel
  {
  }
}
