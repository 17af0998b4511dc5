/*
 * Menu action in the internal Visual Studio group that asks the shell actions interop to dump the
 * Visual Studio settings. The item is offered only while that interop can be resolved from the
 * data context, and the class marks its Update as needing the main thread.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Internal;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.Actions.Internal;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal
{
  [Action("Dump VS Settings")]
  public class DumpVsSettingsAction : IExecutableAction, INeedMainThreadToUpdateAction, IInsertLast<VisualStudioInternalGroup>
  {
    /// <summary>
    /// The item is enabled only when the interop resolves. The presentation and nextUpdate
    /// arguments are not used.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return context.TryGetComponent<IBackendToVisualStudioInternalShellActionsInterop>() != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // The null-conditional call turns Execute into a no-op if the interop can't be resolved when
      // the action runs.
      context.TryGetComponent<IBackendToVisualStudioInternalShellActionsInterop>()?.DumpVsSettings();
    }
  }
}
