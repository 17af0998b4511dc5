// Stand-in for the platform's holder of the solution's projects.
using System.Collections.Generic;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public interface IProjectCollectionHolder
  {
    IEnumerable<IProject> GetAllProjects();
  }
}
