/*
 * Menu action that turns implicit function evaluation back on in the debugger settings and
 * refreshes the data tip tree. It is the counterpart of the disable action: Update returns the
 * negation of the same flag, so only one of the two is available. INeedMainThreadToUpdateAction
 * keeps that settings read on the main thread.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Actions
{
  [Action("DebugProperty.DebugPropertyToggleImplicitFunctionEvaluationAction",
    typeof(Strings),
    "EnableImplicitPropertyEvaluationActionText",
    DescriptionResourceName = "EnableImplicitPropertyEvaluationActionText")]
  public class DebugPropertyEnableImplicitFunctionEvaluationAction :
    IExecutableAction, INeedMainThreadToUpdateAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var implicitSettings = context.GetComponent<VsDebuggerSettings>();
      return ! implicitSettings.AllowImplicitFunctionEvaluation;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var implicitSettings = context.GetComponent<VsDebuggerSettings>();
      // The tree refresh follows the setting change so the nodes are shown under it. A missing
      // descriptor skips the refresh, as in the disable action.
      implicitSettings.AllowImplicitFunctionEvaluation = true;

      var treeViewController = (DebugDataTipDescriptor) context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR);
      treeViewController?.UpdateTree(context.GetData(ProjectModelDataConstants.SOLUTION));
    }
  }
}
