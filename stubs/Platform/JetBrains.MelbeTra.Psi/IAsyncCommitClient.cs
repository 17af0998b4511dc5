// Stand-in for the platform's client of a commit of the documents that runs in the background: the work it does once the
// documents are committed, and what it does when the commit is interrupted.
using System;

namespace JetBrains.MelbeTra.Psi
{
  public interface IAsyncCommitClient
  {
    /// <summary>The work to do once the documents are committed.</summary>
    Action BeforeCommit();

    void OnInterrupt();
  }
}
