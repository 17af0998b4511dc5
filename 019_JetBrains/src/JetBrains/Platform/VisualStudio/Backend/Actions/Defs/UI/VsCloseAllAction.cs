/*
 * Runs Visual Studio's own Close All command through the shell actions interop, starting it
 * without awaiting the returned task. Update shows and enables the action only when environment
 * information is available and its major version is below 11.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Backend.Resources;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.Actions;
using JetBrains.Threading;
using JetBrains.Util.DevEnv;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.UI
{
  [Action(typeof(Strings), nameof(Strings.CloseAllActionText), Id = 284)]
  public class VsCloseAllAction : IExecutableAction
  {
    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      TaskEx.NoAwait(context.GetComponent<IBackendToVisualStudioShellActionsInterop>().ExecuteVsCloseAllAction());
    }

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // A missing component fails the pattern, so the action is hidden; Major 10 gives true and
      // Major 17 gives false.
      var visibility = context.TryGetComponent<IVsEnvironmentInformation>() is { VsVersion2: { Major: < 11 } };
      // The assignment both sets Visible and returns the same value as the enabled state.
      return presentation.Visible = visibility;
    }
  }
}
