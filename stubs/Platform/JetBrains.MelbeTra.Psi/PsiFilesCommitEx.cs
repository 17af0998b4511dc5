// Stand-in for the code model's check that every document is committed to its file before a tree is read.
using JetBrains.MelbeTra.Psi.Files;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiFilesCommitEx
  {
    /// <summary>Throws when a document is not committed yet.</summary>
    public static void AssertAllDocumentAreCommitted(this IPsiFiles files)
    {
      if (!files.AllDocumentsAreCommitted)
        throw new System.InvalidOperationException("Not all documents are committed.");
    }
  }
}
