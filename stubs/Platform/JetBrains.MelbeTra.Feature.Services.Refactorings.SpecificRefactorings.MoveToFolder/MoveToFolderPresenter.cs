// Stand-in for the refactoring features' presenter of the items of a move to folder in its tree: each item's name.
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.MelbeTra.Refactorings.Move.MoveToFolder;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings.SpecificRefactorings.MoveToFolder
{
  public class MoveToFolderPresenter : StructuredPresenter<TreeModelNode, IPresentableItem>
  {
    public MoveToFolderPresenter(MoveToFolderWorkflow workflow) =>
      Present<MoveToFolderHierarchyItem>((item, presentable, node, state) => presentable.RichText = new JetBrains.UI.RichText.RichText(item.Name));
  }
}
