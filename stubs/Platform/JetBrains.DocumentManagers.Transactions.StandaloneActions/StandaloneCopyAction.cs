// Stand-in for the platform's copying of an item where no host edits the project: the copies that the action made
// on disk are the result.
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.DocumentModel.Storage;
using JetBrains.ProjectModel;

namespace JetBrains.DocumentManagers.Transactions.StandaloneActions
{
  public class StandaloneCopyAction : CopyAction
  {
    public StandaloneCopyAction(IProjectItem projectItem, IProjectFolder newParentItem, DocumentManager documentManager,
      IDocumentStorageHelpers documentOperations, IShellLocks locks) : base(projectItem, newParentItem, locks)
    {
      DocumentManager = documentManager;
      DocumentOperations = documentOperations;
    }

    protected DocumentManager DocumentManager { get; }
    protected IDocumentStorageHelpers DocumentOperations { get; }
  }
}
