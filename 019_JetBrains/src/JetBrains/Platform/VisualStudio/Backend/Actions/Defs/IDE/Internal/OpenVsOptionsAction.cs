/*
 * Internal Visual Studio group action that asks the shell actions interop to open the Visual
 * Studio options. It is offered only while that interop can be resolved.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Internal;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.Actions.Internal;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal
{
  public class OpenVsOptionsAction : IExecutableAction, INeedMainThreadToUpdateAction, IInsertLast<VisualStudioInternalGroup>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // This Update is marked as needing the main thread. The item is enabled only if the shell
      // actions interop is present.
      return context.TryGetComponent<IBackendToVisualStudioInternalShellActionsInterop>() != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // The null-conditional call skips the request when the interop is absent at execution time.
      context.TryGetComponent<IBackendToVisualStudioInternalShellActionsInterop>()?.OpenVsOptions();
    }
  }
}
