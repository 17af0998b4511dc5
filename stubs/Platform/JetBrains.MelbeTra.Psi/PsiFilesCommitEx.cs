// Stand-in for the platform's commit of every document that then runs an action (nothing when it is interrupted).
using System;
using JetBrains.MelbeTra.Psi.Files;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiFilesCommitEx
  {
    public static void CommitAllDocumentsAsync(this IPsiFiles files, Action onCommitted) => files.CommitAllDocumentsAsync(onCommitted, () => { });
  }
}
