// Stand-in for the solution builder's order of a solution's builds: for each project's file, the projects it depends on.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Model
{
  public sealed class SolutionBuildDependencies
  {
    private readonly IDictionary<string, ProjectBuildDependencies> myDependencies;

    public SolutionBuildDependencies(IDictionary<string, ProjectBuildDependencies> dependencies)
    {
      myDependencies = dependencies;
    }

    /// <summary>Null for a project that depends on none.</summary>
    public ProjectBuildDependencies TryGetDependencies(string projectFile) =>
      myDependencies.TryGetValue(projectFile, out var dependencies) ? dependencies : null;

    public override string ToString() => string.Join("\n", myDependencies.Select(pair => pair.Key + ": " + pair.Value));
  }
}
