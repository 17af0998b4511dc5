// Stand-in for the platform's entry of a project in a build session's request: the request's project with its state.
using JetBrains.Lifetimes;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public class SessionProjectBuildRequest : SolutionBuilderRequestProject
  {
    public SessionProjectBuildRequest(Lifetime lifetime, IProject project) : base(lifetime, project)
    {
    }
  }
}
