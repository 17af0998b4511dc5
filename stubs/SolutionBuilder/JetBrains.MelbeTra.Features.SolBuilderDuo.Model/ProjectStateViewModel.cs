// Stand-in for the incremental builder's state of a project in the graph of projects: its build state and its change
// state.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Model
{
  public class ProjectStateViewModel
  {
    public ProjectStateViewModel(Lifetime lifetime, IProject project)
    {
      Project = project;
      BuildingState = new Property<ProjectBuildingState>(lifetime, "ProjectStateViewModel.BuildingState");
      ChangingState = new Property<ProjectChangingState>(lifetime, "ProjectStateViewModel.ChangingState");
    }

    public IProject Project { get; }

    public IProperty<ProjectBuildingState> BuildingState { get; }

    public IProperty<ProjectChangingState> ChangingState { get; }

    public ProjectBuildingState ProjectBuildingState => BuildingState.Value;
  }
}
