// Stand-in for the platform's view model of a project's build request.
using JetBrains.Lifetimes;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.ViewModel
{
  public class ProjectBuildRequestViewModel : BuildRequestViewModelBase, IProjectBuildRequestViewModel
  {
    public ProjectBuildRequestViewModel(Lifetime lifetime, IProject project) : base(lifetime)
    {
      Project = project;
    }

    public IProject Project { get; }
  }
}
