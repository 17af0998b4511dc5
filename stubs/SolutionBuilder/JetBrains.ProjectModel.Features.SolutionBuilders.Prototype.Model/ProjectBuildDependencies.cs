// Stand-in for the solution builder's projects that a project's build depends on, by their files' paths.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Model
{
  public sealed class ProjectBuildDependencies
  {
    public ProjectBuildDependencies(IEnumerable<string> projectFiles)
    {
      ProjectFiles = projectFiles.ToList();
    }

    public IReadOnlyList<string> ProjectFiles { get; }

    public override string ToString() => string.Join(", ", ProjectFiles);
  }
}
