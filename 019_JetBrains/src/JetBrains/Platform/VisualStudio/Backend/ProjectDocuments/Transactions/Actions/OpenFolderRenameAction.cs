/*
 * Renames a project item through the base action and then reveals one renamed item in the solution
 * explorer. The item shown is the first key of ProjectItemData, and it is shown only when it
 * exists and is still valid.
 */
using System.Linq;
using JetBrains.DocumentManagers.Transactions.StandaloneActions;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class OpenFolderRenameAction : StandaloneRenameAction
  {
    private readonly ISolutionExplorerInterop mySolutionExplorer;

    public OpenFolderRenameAction(IProjectItem projectItem, string newName, ISolutionExplorerInterop solutionExplorer, bool renameDependant) : base(projectItem, newName, renameDependant)
    {
      mySolutionExplorer = solutionExplorer;
    }

    public override void Commit()
    {
      base.Commit();
      // Takes only the first key; if dependents were renamed too, they are not revealed, and an
      // empty map gives null.
      var projectItem = ProjectItemData.Keys.FirstOrDefault();
      if (projectItem != null && projectItem.IsValid())
      {
        mySolutionExplorer.ShowInSolutionExplorer(projectItem.ToFileOrFolderSearchDescriptor());
      }
    }
  }
}
