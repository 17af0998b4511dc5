// Stand-in for the platform's holder of the factory of the updaters of rich text live trees' children.
using JetBrains.Application.Parts;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class NodeChildrenUpdaterFactoryForRichTextLiveModelHolder
  {
    public INodeChildrenUpdaterFactory CreateFactory() => new NodeChildrenUpdaterFactory();
  }
}
