// Stand-in for the incremental builder's map of how long each project's last build took.
using System;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services
{
  public interface IProjectBuildTimeMap
  {
    /// <summary>Zero for a project not built.</summary>
    TimeSpan GetProjectBuildTime(IProject project);
  }
}
