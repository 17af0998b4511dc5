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

    /// <summary>As RequestCommit; no delay is the default one.</summary>
    public void RequestCommit(IAsyncCommitClient client, int? delay) => RequestCommit(client);

    /// <summary>Drops the client's request that waits for the commit; here none waits, each having run at once.</summary>
    public void DropRequest(IAsyncCommitClient client)
    {
    }

    public static AsyncCommitService GetInstance(ISolution solution) => solution.GetComponent<AsyncCommitService>();
  }
}
