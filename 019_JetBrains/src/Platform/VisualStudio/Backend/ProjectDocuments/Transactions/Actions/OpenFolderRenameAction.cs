/*
 * After the base rename commit, reveals the renamed item in the solution explorer if it is still
 * valid.
 */
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.Transactions.StandaloneActions;
using JetBrains.ProjectModel;

namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class OpenFolderRenameAction : StandaloneRenameAction
  {
    private readonly ISolutionExplorer mySolutionExplorer;

    public OpenFolderRenameAction(IProjectItem projectItem, string newName,
      IShellLocks locks, ISolutionExplorer solutionExplorer)
      : base(projectItem, newName, locks)
    {
      mySolutionExplorer = solutionExplorer;
    }

    public override void Commit()
    {
      base.Commit();
      // Validity is checked after base.Commit, against the item as it stands once the rename has
      // run.
      if (!this.ProjectItem.IsValid())
        return;
      this.mySolutionExplorer.ShowInSolutionExplorer(this.ProjectItem);
    }
  }
}
