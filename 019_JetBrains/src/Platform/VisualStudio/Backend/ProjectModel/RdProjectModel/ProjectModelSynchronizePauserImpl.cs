/*
 * Adapts the abstract sync pauser to the disk synchronizer: PauseSyncAsync passes its lifetime and
 * reason straight to the wrapped ProjectModelSynchronizerFromDisk and returns that task unchanged.
 */
using System.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Features;

namespace Platform.VisualStudio.Backend.ProjectModel.RdProjectModel
{
  internal class ProjectModelSynchronizePauserImpl : ProjectModelSynchronizePauser
  {
    private readonly ProjectModelSynchronizerFromDisk myProjectModelSynchronizerFromDisk;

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
