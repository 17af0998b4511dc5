// Stand-in for the platform's projects of a solution found by their id.
using System;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.ProjectModel
{
  public static class SolutionProjectsByGuidEx
  {
    public static IList<IProject> GetProjectsByGuid(this ISolution solution, Guid projectGuid) =>
      solution.GetAllProjects().Where(project => project.Guid == projectGuid).ToList();
  }
}
