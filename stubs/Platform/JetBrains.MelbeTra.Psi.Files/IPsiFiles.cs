// Stand-in for the platform's service of the PSI's files: whether every document is committed to its file, and work done
// once they are. The stand-ins keep no uncommitted document, so work waits for nothing.
using System;

namespace JetBrains.MelbeTra.Psi.Files
{
  public interface IPsiFiles
  {
    bool AllDocumentsAreCommitted { get; }

    /// <summary>Runs the action once every document is committed.</summary>
    void ExecuteAfterCommitAllDocuments(Action action);

    /// <summary>Commits every document, then calls the first action, or the second when the commit is interrupted.</summary>
    void CommitAllDocumentsAsync(Action onCommitted, Action onInterrupted);

    /// <summary>Commits every document to its file now.</summary>
    void CommitAllDocuments();
  }
}
