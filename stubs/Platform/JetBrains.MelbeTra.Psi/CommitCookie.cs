// Stand-in for the language engine's cookie that asserts the solution's documents are committed and waits for its caches
// (asked of the solution's code model services); the stand-ins' documents are always committed.
using System;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
  public sealed class CommitCookie : IDisposable
  {
    private readonly ISolution mySolution;

    private CommitCookie(ISolution solution)
    {
      mySolution = solution;
    }

    public static CommitCookie AssertCommitted(ISolution solution) => new CommitCookie(solution);

    /// <summary>Waits until the caches are built; false when the wait was cancelled.</summary>
    public bool CachesReady { get; private set; }

    public CommitCookie WaitForCaches(string reason, string cancelButtonContent)
    {
      CachesReady = mySolution.GetPsiServices().Caches.WaitForCaches(reason, cancelButtonContent);
      return this;
    }

    public void Dispose()
    {
    }
  }
}
