// Stand-in for the incremental builder's tracker of the projects' changes.
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services.ChangingTracking.Inputs
{
  public interface IProjectChangeTracker
  {
    /// <summary>Fires when files of the solution change.</summary>
    ISimpleSignal FilesChangedSignal { get; }

    ISolutionDirtyState GetDirtyState(SolutionDirtyStateResetMode mode, ICollection<IProject> projectsToReset = null);
  }
}
