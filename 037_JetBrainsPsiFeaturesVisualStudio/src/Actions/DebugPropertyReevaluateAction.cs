/*
 * Adds a data-tip popup command, shown with a refresh icon, that re-evaluates one popup node.
 * Update offers it only when the context holds a node whose value reports CanBeReevaluated.
 * Execute gathers the solution, the data-tip descriptor and the node, then queues
 * descriptor.Reevaluate under the solution's read lock.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Actions
{
  [Action("DebugProperty.Reevaluate", typeof(Strings), nameof(Strings.EvaluateActionText),
    DescriptionResourceName = nameof(Strings.EvaluateActionText),
    Icon = typeof(CommonThemedIcons.Refresh))]
  public class DebugPropertyReevaluateAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var node = context.GetData(DebugObjectExplorerDataConstants.DEBUG_DATATIP_POPUP_NODE);
      return node != null && node.Value.CanBeReevaluated;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      var descriptor = context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) as DebugDataTipDescriptor;
      var node = context.GetData(DebugObjectExplorerDataConstants.DEBUG_DATATIP_POPUP_NODE);

      // Re-evaluation is queued to run later under a read lock, not run inline. If any of the
      // three context values is missing, nothing happens.
      if (solution != null && descriptor != null && node != null)
        solution.Locks.QueueReadLock("Reevaluate", () => descriptor.Reevaluate(node));
    }
  }
}
