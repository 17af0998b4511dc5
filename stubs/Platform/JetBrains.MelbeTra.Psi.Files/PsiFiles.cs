// Stand-in for the platform's service of the PSI's files: the stand-ins keep no document uncommitted, so each piece of
// work waiting for a commit runs at once.
using System;
using JetBrains.Application.Parts;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Files
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class PsiFiles : IPsiFiles
  {
    public bool AllDocumentsAreCommitted => true;

    public void ExecuteAfterCommitAllDocuments(Action action) => action();

    public void CommitAllDocumentsAsync(Action onCommitted, Action onInterrupted) => onCommitted();

    public void CommitAllDocuments()
    {
    }
  }
}
