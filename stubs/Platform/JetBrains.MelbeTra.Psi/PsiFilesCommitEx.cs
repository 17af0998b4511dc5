// Stand-in for the platform's commit of every document that then runs an action (nothing when it is interrupted), and
// the code model's check that every document is committed to its file before a tree is read.
using System;
using JetBrains.MelbeTra.Psi.Files;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiFilesCommitEx
  {
    public static void CommitAllDocumentsAsync(this IPsiFiles files, Action onCommitted) => files.CommitAllDocumentsAsync(onCommitted, () => { });

    /// <summary>Throws when a document is not committed yet.</summary>
    public static void AssertAllDocumentAreCommitted(this IPsiFiles files)
    {
      if (!files.AllDocumentsAreCommitted)
        throw new System.InvalidOperationException("Not all documents are committed.");
    }

    /// <summary>As above; the message is for reading only.</summary>
    public static void AssertAllDocumentAreCommitted(this IPsiFiles files, string message) => files.AssertAllDocumentAreCommitted();
  }
}
