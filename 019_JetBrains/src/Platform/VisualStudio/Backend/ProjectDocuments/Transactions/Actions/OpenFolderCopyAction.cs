/*
 * After the base copy commit, reveals the first created item in the solution explorer. When
 * nothing was created or that item is invalid, nothing is shown.
 */
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions.StandaloneActions;
using JetBrains.DocumentModel.Storage;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class OpenFolderCopyAction : StandaloneCopyAction
  {
    private readonly ISolutionExplorer mySolutionExplorer;

    public OpenFolderCopyAction(IProjectItem projectItem, IProjectFolder newParentItem,
      DocumentManager documentManager, IDocumentStorageHelpers documentOperations, IShellLocks locks,
      ISolutionExplorer solutionExplorer)
      : base(projectItem, newParentItem, documentManager, documentOperations, locks)
    {
      this.mySolutionExplorer = solutionExplorer;
    }

    protected override void DoCommit()
    {
      base.DoCommit();
      // Only one item is revealed even when the copy created several. FirstNotNull takes the first
      // non-null entry of CreatedItems, and the null check covers the case where it finds none.
      IProjectItem projectItem = this.CreatedItems.FirstNotNull();
      if (projectItem == null || !projectItem.IsValid())
        return;
      this.mySolutionExplorer.ShowInSolutionExplorer(projectItem);
    }
  }
}
