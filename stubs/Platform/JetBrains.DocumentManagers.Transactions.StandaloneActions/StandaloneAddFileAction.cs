// Stand-in for the platform's adding of a file where no host edits the project: the file is written where it goes.
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.DocumentModel.Storage;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.DocumentManagers.Transactions.StandaloneActions
{
  public class StandaloneAddFileAction : AddFileAction
  {
    public StandaloneAddFileAction(IProjectFolder parentFolder, VirtualFileSystemPath location, IDocumentStorageHelpers documentOperations,
      FileCreationParameters parameters) : base(parentFolder, location, parameters)
    {
      DocumentOperations = documentOperations;
    }

    protected IDocumentStorageHelpers DocumentOperations { get; }

    protected override void DoCommit()
    {
      if (!Location.ExistsFile)
        Location.ToNativeFileSystemPath().WriteAllText("");
    }
  }
}
