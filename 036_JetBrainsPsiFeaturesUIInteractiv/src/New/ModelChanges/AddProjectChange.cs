/*
 * Holds the added project's node value, set once in the constructor, as one entry among the tree's
 * model changes.
 */
namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ModelChanges
{
  /// <summary>A project's node is added.</summary>
  public class AddProjectChange : IBuilderModelChange
  {
    public AddProjectChange(ProjectBuildNodeValue nodeValue)
    {
      NodeValue = nodeValue;
    }

    public ProjectBuildNodeValue NodeValue { get; }
  }
}
