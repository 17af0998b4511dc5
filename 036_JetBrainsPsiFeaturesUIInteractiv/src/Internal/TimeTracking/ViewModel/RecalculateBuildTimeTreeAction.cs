/*
 * Recalculate action for the build-time tree's action bar. It is available only when the data
 * context's tree-model descriptor is a BuildTimeTreeDescriptor. Running it fires that descriptor's
 * RefreshRequested signal so that the owning view model rebuilds the tree.
 */
#region

using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.TreeBrowser;

#endregion

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.TimeTracking.ViewModel
{
  [Action("BuildTimeTreeDescriptorActionGroup.Recalculate", "Recalculate", Icon = typeof(CommonThemedIcons.Refresh))]
  public class RecalculateBuildTimeTreeAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var controller = context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) as BuildTimeTreeDescriptor;

      // Returns false for any other descriptor, or for none, so the action is disabled in other
      // tree browsers.
      return controller != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var controller = context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) as BuildTimeTreeDescriptor;
      // The check is repeated here because the context may differ from the one that Update saw.
      if (controller != null)
      {
        controller.RefreshRequested.Fire();
      }
    }
  }

}
