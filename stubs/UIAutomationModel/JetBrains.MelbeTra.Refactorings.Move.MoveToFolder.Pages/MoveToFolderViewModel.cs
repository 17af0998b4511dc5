// Stand-in for the refactoring engine's model of the move to folder's page, that the IDE's view registry shows: the
// workflow, the tree of its items, the page's model and the page.
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Rider.Model.Refactorings;

namespace JetBrains.MelbeTra.Refactorings.Move.MoveToFolder.Pages
{
  public class MoveToFolderViewModel : IAutomation
  {
    public MoveToFolderViewModel(MoveToFolderWorkflow workflow, TreeModel treeModel, MoveToFolderModel model, MoveToFolderPage moveToFolderPage)
    {
      Workflow = workflow;
      TreeModel = treeModel;
      Model = model;
      MoveToFolderPage = moveToFolderPage;
    }

    public MoveToFolderWorkflow Workflow { get; }

    public TreeModel TreeModel { get; }

    public MoveToFolderModel Model { get; }

    public MoveToFolderPage MoveToFolderPage { get; }
  }
}
