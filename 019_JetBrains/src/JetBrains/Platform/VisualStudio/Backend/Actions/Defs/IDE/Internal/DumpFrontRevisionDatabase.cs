/*
 * Adds an action that calls DumpRevisionDatabase on the backend-to-Visual-Studio internal shell
 * actions interop. Update returns true only while that interop component can be resolved from the
 * data context. Execute resolves it again and, through the null-conditional call, does nothing if
 * it has become unavailable.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Internal;
using JetBrains.Platform.VisualStudio.Backend.Resources;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.Actions.Internal;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal
{
  [Action(typeof(Strings), "DumpRevisionDatabase")]
  public class DumpFrontRevisionDatabase : IExecutableAction,
                                           INeedMainThreadToUpdateAction,
                                           IInsertLast<VisualStudioInternalGroup>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return context.TryGetComponent<IBackendToVisualStudioInternalShellActionsInterop>() != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      context.TryGetComponent<IBackendToVisualStudioInternalShellActionsInterop>()?.DumpRevisionDatabase();
    }
  }
}
