/*
 * Exposes the solution's disk-to-project-model synchronizer through the
 * ProjectModelSynchronizePauser abstraction by forwarding each pause request to it unchanged.
 */
using System.Threading.Tasks;
using JetBrains.Application.Parts;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel
{
  [SolutionInstanceComponent(Instantiation.DemandAnyThreadSafe)]
  class ProjectModelSynchronizePauserImpl : ProjectModelSynchronizePauser
  {
    private readonly ProjectModelSynchronizerFromDisk myProjectModelSynchronizerFromDisk;

    /// <summary>
    /// Returns the synchronizer's own task; lifetime and reason pass through untouched, so how long
    /// the pause lasts is decided there.
    /// </summary>
    public override Task PauseSyncAsync(Lifetime lifetime, string reason)
    {
      return myProjectModelSynchronizerFromDisk.PauseSyncAsync(lifetime, reason);
    }

    public ProjectModelSynchronizePauserImpl(ProjectModelSynchronizerFromDisk projectModelSynchronizerFromDisk)
    {
      myProjectModelSynchronizerFromDisk = projectModelSynchronizerFromDisk;
    }
  }
}
