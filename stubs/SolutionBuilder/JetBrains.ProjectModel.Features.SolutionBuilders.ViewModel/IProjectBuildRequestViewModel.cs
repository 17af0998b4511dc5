// Stand-in for the platform's view model of a project's build request.
namespace JetBrains.ProjectModel.Features.SolutionBuilders.ViewModel
{
  public interface IProjectBuildRequestViewModel : IBuildRequestViewModelBase
  {
    IProject Project { get; }
  }
}
