/*
 * Checkable action that toggles the descriptor's ShowOnlyInconsistentItems flag for the copy-local
 * tree. Update reports it available, checked to match the flag, only while the data context holds
 * a CopyLocalFilesTreeDescriptor. Execute flips the flag, and while it is set, files whose copy
 * check failed are kept.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.TreeBrowser;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal.ViewModel
{
  [Action("CopyLocalFilesTreeDescriptor. ShowOnlyInconsistentItems",
    "Show only inconsistent",
    Icon = typeof(CommonThemedIcons.Error))]
  public class ShowOnlyInconsistentItemsAction : ICheckableAction
  {
    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      if (context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) is not CopyLocalFilesTreeDescriptor descriptor)
        return false;

      presentation.Checked = descriptor.ShowOnlyInconsistentItems;

      return true;
    }

    public void Execute(IDataContext context)
    {
      if (context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) is not CopyLocalFilesTreeDescriptor descriptor)
        return;
      // CopyLocalFilesViewModel reads this flag when it next fills the tree.
      descriptor.ShowOnlyInconsistentItems = !descriptor.ShowOnlyInconsistentItems;
    }
  }
}
