// Stand-in for the platform's addition of a folder where no host edits the project: the folder is made on the disk.
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.DocumentManagers.Transactions.StandaloneActions
{
  public class StandaloneAddFolderAction : AddFolderAction
  {
    public StandaloneAddFolderAction(IProjectFolder parentFolder, string name, VirtualFileSystemPath folderPath, IShellLocks locks)
      : base(parentFolder, name, folderPath, locks)
    {
    }

    public override void Commit() => AddedFolderPath.ToNativeFileSystemPath().CreateDirectory();
  }
}
