// Stand-in for the language engine's requirement that every document is committed to its file before an action runs
// (an engine, not rebuilt): ready once the PSI's files have none uncommitted.
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;

namespace JetBrains.MelbeTra.Daemon
{
  public sealed class CommitAllDocumentsRequirement : IActionRequirement
  {
    private readonly IPsiFiles myPsiFiles;

    private CommitAllDocumentsRequirement(IPsiFiles psiFiles)
    {
      myPsiFiles = psiFiles;
    }

    /// <summary>The requirement of the context's solution; null with no solution.</summary>
    public static IActionRequirement TryGetInstance(IDataContext context)
    {
      var psiFiles = context.GetData(ProjectModelDataConstants.SOLUTION)?.TryGetComponent<IPsiFiles>();
      return psiFiles == null ? null : new CommitAllDocumentsRequirement(psiFiles);
    }

    public bool IsReady => myPsiFiles.AllDocumentsAreCommitted;

    public void GetReady() => myPsiFiles.CommitAllDocumentsAsync(() => { }, () => { });
  }
}
