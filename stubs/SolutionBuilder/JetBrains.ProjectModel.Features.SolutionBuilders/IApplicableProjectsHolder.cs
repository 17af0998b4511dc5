// Stand-in for the platform's holder of the projects that a builder may build; null when it holds none.
using System.Collections.Generic;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public interface IApplicableProjectsHolder
  {
    IEnumerable<IProject> GetCurrentProjects();
  }
}
