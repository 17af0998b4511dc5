// Stand-in for the platform's service that commits the documents in the background: the stand-ins keep no document
// uncommitted, so a client's work runs as soon as it is asked for.
using JetBrains.Application.Parts;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class AsyncCommitService : IAbstractAsyncCommitService
  {
    public void RequestCommit(IAsyncCommitClient client) => client.BeforeCommit()?.Invoke();

    /// <summary>As RequestCommit; the delay, in milliseconds, lets more requests come first, which the stand-ins don't wait
    /// for, having nothing to commit.</summary>
    public void RequestCommit(IAsyncCommitClient client, int delay) => RequestCommit(client);
  }
}
