// Stand-in for the platform's factory of the updaters of a live tree node's children.
namespace JetBrains.Application.UI.TreeModels.New
{
  public interface INodeChildrenUpdaterFactory
  {
  }
}
