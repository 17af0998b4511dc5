/*
 * Copies a project item through the base action and then reveals the copy in the solution
 * explorer. Only the first non-null created item is shown, and only when it is still valid.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions.StandaloneActions;
using JetBrains.DocumentModel.Storage;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class OpenFolderCopyAction : StandaloneCopyAction
  {
    private readonly ISolutionExplorerInterop mySolutionExplorer;

    public OpenFolderCopyAction(IProjectItem projectItem, IProjectFolder newParentItem, DocumentManager documentManager, IDocumentStorageHelpers documentOperations, IShellLocks locks, ISolutionExplorerInterop solutionExplorer) : base(projectItem, newParentItem, documentManager, documentOperations, locks)
    {
      mySolutionExplorer = solutionExplorer;
    }

    protected override void DoCommit()
    {
      base.DoCommit();
      // FirstNotNull gives null when CreatedItems is empty or holds only nulls; that case is
      // checked next.
      var item = CreatedItems.FirstNotNull();
      // Both checks are needed: a null item cannot be tested for validity, and an invalid one is
      // not shown.
      if (item != null && item.IsValid())
      {
        mySolutionExplorer.ShowInSolutionExplorer(item.ToFileOrFolderSearchDescriptor());
      }
    }
  }
}
