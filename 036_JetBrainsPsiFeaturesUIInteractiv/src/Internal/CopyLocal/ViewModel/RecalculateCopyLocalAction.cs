/*
 * Toolbar action that asks the copy-local tree to rebuild. It is available only when the data
 * context's tree descriptor is a CopyLocalFilesTreeDescriptor. Executing it fires that
 * descriptor's RefreshRequested signal, which CopyLocalFilesViewModel handles by running Refresh,
 * a call that cleans and refills the tree.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.TreeBrowser;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal.ViewModel
{
  [Action("CopyLocalFilesTreeDescriptor.Recalculate",
    "Recalculate",
    Icon = typeof(CommonThemedIcons.Refresh),
    Id = 3746)]
  public class RecalculateCopyLocalAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
      => context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) is CopyLocalFilesTreeDescriptor;

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      if (context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) is CopyLocalFilesTreeDescriptor descriptor)
        descriptor.RefreshRequested.Fire();
    }
  }
}
