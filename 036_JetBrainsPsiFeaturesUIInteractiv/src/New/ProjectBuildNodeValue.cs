using JetBrains.DataFlow;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  /// <summary>
  /// The build results tree's node of a project: the project and its build's view model, which is replaced when the graph
  /// of projects changes.
  /// </summary>
  public class ProjectBuildNodeValue : IBuilderTreeNodeValue
  {
    public ProjectBuildNodeValue(IProject project, IProperty<ProjectBuildViewModel> viewModel)
    {
      Project = project;
      ViewModel = viewModel;
    }

    public IProject Project { get; }

    /// <summary>Null while the project has no state yet.</summary>
    public IProperty<ProjectBuildViewModel> ViewModel { get; }
  }
}
