/*
 * Moves a project item through the base action and, once the move is committed, reveals the moved
 * item in the solution explorer if it is still valid. The same InitialProjectItem object is used
 * both for the move and for the reveal.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.Transactions.StandaloneActions;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class OpenFolderMoveAction : StandaloneMoveAction
  {
    private readonly ISolutionExplorerInterop mySolutionExplorer;

    public OpenFolderMoveAction(IProjectItem projectItem, IProjectFolder newParentItem, IShellLocks locks, ISolutionExplorerInterop solutionExplorer) : base(projectItem, newParentItem, locks)
    {
      mySolutionExplorer = solutionExplorer;
    }

    public override void Commit()
    {
      // The move is committed before the reveal, so the explorer sees the item at its new parent.
      base.Commit();
      // Skips the reveal when the item was invalidated by the move.
      if (InitialProjectItem.IsValid())
      {
        mySolutionExplorer.ShowInSolutionExplorer(InitialProjectItem.ToFileOrFolderSearchDescriptor());
      }
    }
  }
}
