// Stand-in for the incremental builder's keeper of the solution's projects between builds.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Parts;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class ProjectsPersistentKeeper
  {
    private readonly ISolution mySolution;

    public ProjectsPersistentKeeper(ISolution solution)
    {
      mySolution = solution;
    }

    /// <summary>The projects that the builder builds.</summary>
    public IEnumerable<IProject> GetCurrentProjects() => mySolution.GetAllProjects().Where(project => project.IsProjectForBuilding());
  }
}
