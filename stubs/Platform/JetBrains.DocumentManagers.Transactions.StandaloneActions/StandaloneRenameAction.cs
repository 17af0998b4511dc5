// Stand-in for the platform's renaming of an item where no host edits the project: the file or folder is renamed on
// disk.
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.ProjectModel;

namespace JetBrains.DocumentManagers.Transactions.StandaloneActions
{
  public class StandaloneRenameAction : RenameAction
  {
    public StandaloneRenameAction(IProjectItem projectItem, string newName, bool renameDependant) : base(projectItem, newName, renameDependant)
    {
    }

    public override void Commit()
    {
      foreach (var data in ProjectItemData.Values)
        data.OldLocation.ToNativeFileSystemPath().Move(data.NewLocation);
    }
  }
}
