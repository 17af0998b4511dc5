// Stand-in for the platform's removal of an item where no host edits the project: the item leaves the model, then its
// file or folder (and the files that depend on it) leaves the disk.
using System.Collections.Generic;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.ProjectModel;

namespace JetBrains.DocumentManagers.Transactions.StandaloneActions
{
  public class StandaloneRemoveAction : RemoveAction
  {
    public StandaloneRemoveAction(IProjectItem projectItem, IShellLocks locks, bool doRemoveSharedFiles) : this(projectItem, locks, true, doRemoveSharedFiles)
    {
    }

    /// <summary>The item's file or folder leaves the disk too when asked.</summary>
    public StandaloneRemoveAction(IProjectItem projectItem, IShellLocks locks, bool removeFromDisk, bool doRemoveSharedFiles) : base(projectItem, locks, doRemoveSharedFiles)
    {
      RemoveFromDisk = removeFromDisk;
    }

    public bool RemoveFromDisk { get; }

    /// <summary>The files that depend on the removed one, removed with it; the stand-ins' files depend on none.</summary>
    protected IList<IProjectFile> DependentFiles { get; } = new List<IProjectFile>();

    /// <summary>Runs before the items leave the model.</summary>
    protected virtual void BeforeRemoveItems()
    {
    }

    public override void Execute()
    {
      BeforeRemoveItems();
      base.Execute();
    }

    public override void Commit()
    {
      if (!RemoveFromDisk)
        return;
      Location.ToNativeFileSystemPath().Delete();
      foreach (var file in DependentFiles)
        file.Location.Delete();
    }
  }
}
