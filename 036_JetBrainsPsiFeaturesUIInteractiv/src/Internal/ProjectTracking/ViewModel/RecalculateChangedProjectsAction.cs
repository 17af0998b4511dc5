/*
 * Recalculate button for the project changes tracker tree. It reads the tree descriptor from the
 * data context. It is available only when that descriptor is a ProjectsChangingTrackerDescriptor.
 * When run, it fires that descriptor's RefreshRequested signal.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.ProjectTracking.ViewModel
{
  [Action("ProjectsChangingTrackerTreeDescriptor.Recalculate", "Recalculate", Icon = typeof(CommonThemedIcons.Refresh))]
  public class RecalculateChangedProjectsAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) is ProjectsChangingTrackerDescriptor;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      (context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) as ProjectsChangingTrackerDescriptor)?.RefreshRequested.Fire();
    }
  }
}
