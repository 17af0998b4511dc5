// Stand-in for the platform's moving of an item where no host edits the project: the file or folder moves on disk to
// where the model moved it.
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.ProjectModel;

namespace JetBrains.DocumentManagers.Transactions.StandaloneActions
{
  public class StandaloneMoveAction : MoveAction
  {
    public StandaloneMoveAction(IProjectItem projectItem, IProjectFolder newParentItem, IShellLocks locks) : base(projectItem, newParentItem, locks)
    {
    }

    public override void Commit()
    {
      foreach (var pair in myProjectItem2OldLocation)
        pair.Value.ToNativeFileSystemPath().Move(pair.Key.Location);
    }
  }
}
