// Stand-in for the platform's holder of the solution's projects: those of its project model.
using System.Collections.Generic;
using JetBrains.Application.Parts;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class ProjectCollectionHolder : IProjectCollectionHolder
  {
    private readonly ISolution mySolution;

    public ProjectCollectionHolder(ISolution solution)
    {
      mySolution = solution;
    }

    public IEnumerable<IProject> GetAllProjects() => mySolution.GetAllProjects();
  }
}
