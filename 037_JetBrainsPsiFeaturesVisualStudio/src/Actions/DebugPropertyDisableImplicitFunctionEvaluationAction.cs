/*
 * Menu action that turns off implicit function evaluation in the debugger settings and then
 * refreshes the data tip tree so its values are shown under the new setting. It implements
 * INeedMainThreadToUpdateAction, so its Update, which reads the settings component, runs on the
 * main thread.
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
  [Action("DebugProperty.DebugPropertyDisableImplicitFunctionEvaluationAction",
    typeof(Strings),
    "DisableImplicitPropertyEvaluationActionText",
    DescriptionResourceName = "DisableImplicitPropertyEvaluationActionText")]
  public class DebugPropertyDisableImplicitFunctionEvaluationAction :
    IExecutableAction, INeedMainThreadToUpdateAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var implicitSettings = context.GetComponent<VsDebuggerSettings>();
      // Available only while evaluation is allowed. The enable action returns the negation of the
      // same flag, so only one of the two is available at a time.
      return implicitSettings.AllowImplicitFunctionEvaluation;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var implicitSettings = context.GetComponent<VsDebuggerSettings>();
      implicitSettings.AllowImplicitFunctionEvaluation = false;

      // The refresh runs after the setting changes so the tree reflects it; a missing descriptor
      // skips it.
      var treeViewController = (DebugDataTipDescriptor) context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR);
      treeViewController?.UpdateTree(context.GetData(ProjectModelDataConstants.SOLUTION));
    }
  }
}
