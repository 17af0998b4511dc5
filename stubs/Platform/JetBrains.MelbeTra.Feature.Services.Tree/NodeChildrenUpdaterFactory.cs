// Stand-in for the platform's factory of the updaters of a rich text live tree node's children.
using JetBrains.Application.UI.TreeModels.New;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public sealed class NodeChildrenUpdaterFactory : INodeChildrenUpdaterFactory
  {
  }
}
