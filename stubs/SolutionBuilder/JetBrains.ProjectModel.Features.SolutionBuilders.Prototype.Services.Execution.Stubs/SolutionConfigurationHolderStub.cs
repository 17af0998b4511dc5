// Stand-in for the solution builder's holder of a solution's configurations as the builder asks for them: the active
// configuration, each project's, and the order of the projects' builds, once recalculated.
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Model;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Services.Execution.Stubs
{
  public abstract class SolutionConfigurationHolderStub
  {
    /// <summary>False when the configurations can't be known.</summary>
    public abstract Task<bool> Recalculate();

    public abstract ProjectCollectionActiveConfiguration GetProjectsConfiguration(IEnumerable<ProjectWithData> projects);

    public abstract ISolutionConfigurationAndPlatform GetSolutionActiveConfiguration();

    public abstract SolutionBuildDependencies GetSolutionBuildDependencies();
  }
}
