// Stand-in for the platform's map of the solution's projects to the assemblies they build: a project builds the
// assembly of its output assembly name, or of its own name where its build settings name none.
using System.Linq;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.ProjectModel.Properties.Managed;

namespace JetBrains.ProjectModel.Build
{
  [SolutionComponent]
  public class OutputAssemblies
  {
    private readonly ISolution mySolution;

    public OutputAssemblies(ISolution solution)
    {
      mySolution = solution;
    }

    /// <summary>The project that builds the assembly; null for none.</summary>
    public IProject GetProjectByOutputAssembly(IAssembly assembly) =>
      mySolution.GetAllProjects().Where(project => project.ProjectProperties?.BuildSettings != null)
        .FirstOrDefault(project => ((project.ProjectProperties.BuildSettings as ManagedProjectBuildSettings)?.OutputAssemblyName ?? project.Name) ==
                                   assembly.AssemblyName.Name);
  }
}
