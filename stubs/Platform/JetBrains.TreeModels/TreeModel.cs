// Stand-in for the platform's model of a tree that a tree view shows (the older tree models): the newer tree models'
// model under its older name.
namespace JetBrains.TreeModels
{
  public abstract class TreeModel : JetBrains.Application.UI.TreeModels.TreeModel
  {
  }
}
