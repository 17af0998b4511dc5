// Stand-in for the incremental builder's state of the solution's changes since its last build.
using System.Collections.Generic;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services.ChangingTracking.Inputs
{
  public interface ISolutionDirtyState
  {
    bool SolutionChanged { get; }

    /// <summary>The projects whose files changed.</summary>
    IEnumerable<IProject> ChangedProjects { get; }

    /// <summary>The projects marked to be built.</summary>
    IEnumerable<IProject> DirtyProjects { get; }
  }
}
