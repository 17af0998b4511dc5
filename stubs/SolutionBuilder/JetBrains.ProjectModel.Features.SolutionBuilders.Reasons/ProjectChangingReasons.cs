// Stand-in for the platform's current reasons of the projects' changes.
using System.Collections.Generic;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.Reasons
{
  public class ProjectChangingReasons
  {
    public ProjectChangingReasons(IList<ProjectChangingInfo> projectsInfo)
    {
      ProjectsInfo = projectsInfo;
    }

    public IList<ProjectChangingInfo> ProjectsInfo { get; }
  }
}
