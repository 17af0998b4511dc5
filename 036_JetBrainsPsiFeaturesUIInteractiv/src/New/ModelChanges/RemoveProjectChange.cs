/*
 * Holds the node value of the project whose node leaves the tree, set once in the constructor.
 */
namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ModelChanges
{
  /// <summary>A project's node is removed.</summary>
  public class RemoveProjectChange : IBuilderModelChange
  {
    public RemoveProjectChange(ProjectBuildNodeValue nodeValue)
    {
      NodeValue = nodeValue;
    }

    public ProjectBuildNodeValue NodeValue { get; }
  }
}
