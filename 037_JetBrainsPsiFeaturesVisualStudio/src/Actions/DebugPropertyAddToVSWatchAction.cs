/*
 * Menu action that sends the full expression name of each selected debug property to the Visual
 * Studio Debug.AddWatch command, with one command call per property in selection order.
 */
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.DataContext;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Actions
{
  [Action("DebugProperty.AddToWatch", typeof(Strings), "AddToVSWatchActionText",
    DescriptionResourceName = "AddToVSWatchActionText")]
  public class DebugPropertyAddToVSWatchAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var envDteWrapper = context.GetComponent<JetBrains.VsIntegration.Shell.EnvDte.IEnvDteWrapper>();
      // The list comes from the data rule over the data tip selection, and each entry's full name
      // is evaluated just before its command runs.
      foreach (var debugProperty2 in context.GetData(DebugObjectExplorerDataConstants.DEBUG_PROPERTIES))
        envDteWrapper.ExecuteCommand("Debug.AddWatch", debugProperty2.EvaluateFullName());
    }
  }
}
