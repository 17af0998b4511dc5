using JetBrains.Platform.BuildEvents;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ModelChanges
{
  /// <summary>A build event of a project is added under the project's node, with its number in the project.</summary>
  public class BuilderModelAddChildChange : IBuilderModelChange
  {
    public BuilderModelAddChildChange(int number, BuildEvent builderEvent, ProjectBuildNodeValue nodeValue, IProject project)
    {
      Number = number;
      BuilderEvent = builderEvent;
      NodeValue = nodeValue;
      Project = project;
    }

    public int Number { get; }

    public BuildEvent BuilderEvent { get; }

    public ProjectBuildNodeValue NodeValue { get; }

    public IProject Project { get; }
  }
}
