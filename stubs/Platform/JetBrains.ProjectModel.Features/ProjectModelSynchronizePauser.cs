// Stand-in for the platform's pauser of the synchronization of the project model: the sync waits while a pause lasts.
using System.Threading.Tasks;
using JetBrains.Lifetimes;

namespace JetBrains.ProjectModel.Features
{
  public abstract class ProjectModelSynchronizePauser
  {
    /// <summary>Ends once no sync runs; the pause lasts as long as the lifetime.</summary>
    public abstract Task PauseSyncAsync(Lifetime lifetime, string reason);
  }
}
