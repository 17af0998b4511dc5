/*
 * After the base move commit, reveals the moved item, InitialProjectItem, in the solution explorer
 * when it is still valid.
 */
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.Transactions.StandaloneActions;
using JetBrains.ProjectModel;

namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class OpenFolderMoveAction :StandaloneMoveAction
  {
    private readonly ISolutionExplorer mySolutionExplorer;

    public OpenFolderMoveAction(IProjectItem projectItem, IProjectFolder newParentItem,
      IShellLocks locks, ISolutionExplorer solutionExplorer)
      : base(projectItem, newParentItem, locks)
    {
      this.mySolutionExplorer = solutionExplorer;
    }

    public override void Commit()
    {
      base.Commit();
      // An invalid item is skipped, so the move still completes, just without a reveal.
      if (!this.InitialProjectItem.IsValid())
        return;
      this.mySolutionExplorer.ShowInSolutionExplorer(this.InitialProjectItem);
    }
  }
}
