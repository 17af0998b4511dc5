/*
 * Forwards a rename to the open-folder synchronizer instead of running the base rename. The path
 * is captured when the action is built, and on commit it is sent in native form together with the
 * new name.
 */
using JetBrains.Annotations;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class OpenFolderRenameActionNew: RenameAction
  {
    /// <summary>
    /// The new name is stored unchanged and sent as it is at commit.
    /// </summary>
    [NotNull]
    private readonly string myNewName;

    private readonly VirtualFileSystemPath myPathToRename;
    private readonly IOpenFolderSynchronizerInterop myOpenFolderSynchronizerInterop;

    public OpenFolderRenameActionNew([NotNull] IProjectItem projectItem, [NotNull] string newName, [NotNull] IOpenFolderSynchronizerInterop openFolderSynchronizerInterop, bool renameDependant) : base(projectItem, newName, renameDependant)
    {
      myNewName = newName;
      myOpenFolderSynchronizerInterop = openFolderSynchronizerInterop;
      // Captured here, so Commit renames the location the item had at construction even if the
      // item changes later.
      myPathToRename = projectItem.Location;
    }

    /// <summary>
    /// Base Commit is not called; the synchronizer call is the only commit work.
    /// </summary>
    public override void Commit()
    {
      myOpenFolderSynchronizerInterop.RenameNodeAsync(myPathToRename.ToNativeFileSystemPath(), myNewName);
    }
  }
}
