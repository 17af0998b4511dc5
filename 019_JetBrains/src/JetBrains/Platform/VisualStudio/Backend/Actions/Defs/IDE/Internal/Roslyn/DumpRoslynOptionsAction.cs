/*
 * Internal Visual Studio group action that asks the Roslyn actions interop to dump Roslyn options.
 * Its Update, marked as needing the main thread, enables the item only when Roslyn is reported
 * available.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Internal;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Actions.Internal;
using System;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.Roslyn
{
  [Action("Dump Roslyn Options")]
  public class DumpRoslynOptionsAction : IExecutableAction, INeedMainThreadToUpdateAction, IInsertLast<VisualStudioInternalGroup>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // A missing interop gives null, which the ?? operator turns into false. Otherwise the item
      // follows the current IsRoslynAvailable value.
      return context.TryGetComponent<IBackendToVisualStudioInternalRoslynActionsInterop>()?.IsRoslynAvailable.Value ?? false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // The null-conditional call skips the dump when no Roslyn interop is registered at execution
      // time.
      context.TryGetComponent<IBackendToVisualStudioInternalRoslynActionsInterop>()?.DumpRoslynOptions();
    }
  }
}
