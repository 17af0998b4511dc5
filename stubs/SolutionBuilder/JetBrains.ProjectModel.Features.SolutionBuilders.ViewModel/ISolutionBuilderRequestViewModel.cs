// Stand-in for the platform's view model of the solution's build request: its progress and its projects' requests.
using JetBrains.DataFlow;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.ViewModel
{
  public interface ISolutionBuilderRequestViewModel : IBuildRequestViewModelBase
  {
    IProperty<double> Progress { get; }

    ListEvents<IProjectBuildRequestViewModel> Projects { get; }
  }
}
