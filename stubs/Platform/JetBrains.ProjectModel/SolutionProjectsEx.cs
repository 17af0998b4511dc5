// Stand-in for the platform's projects of an open solution: those of the stand-ins' project model.
using System.Collections.Generic;
using JetBrains.ProjectModel.Impl;

namespace JetBrains.ProjectModel
{
  public static class SolutionProjectsEx
  {
    extension(ISolution solution)
    {
      /// <summary>The solution's projects; none for a solution outside the project model.</summary>
      public IList<IProject> GetAllProjects() => (solution as SolutionElement)?.Projects ?? new IProject[0];
    }
  }
}
