// Stand-in for the refactoring engine's page of a move to folder: the check of the items chosen (at least one is moved),
// whose message the page's model shows (none when they pass).
using System.Linq;
using JetBrains.Rider.Model.Refactorings;

namespace JetBrains.MelbeTra.Refactorings.Move.MoveToFolder.Pages
{
  public class MoveToFolderPage
  {
    private readonly MoveToFolderWorkflow myWorkflow;
    private readonly MoveToFolderModel myModel;

    public MoveToFolderPage(MoveToFolderWorkflow workflow, MoveToFolderModel model)
    {
      myWorkflow = workflow;
      myModel = model;
    }

    public void UpdateTreeValidation() =>
      myModel.TreeValidationResult.Value = myWorkflow.AllHierarchyItems().Any(item => item.IncludedProperty.Value) ? "" : "Nothing to move";
  }
}
