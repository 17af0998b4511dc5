// Stand-in for the platform's collection of projects (the solution's).
using System.Collections.Generic;

namespace JetBrains.ProjectModel
{
  public interface IProjectCollection
  {
    IList<IProject> GetAllProjects();
  }
}
