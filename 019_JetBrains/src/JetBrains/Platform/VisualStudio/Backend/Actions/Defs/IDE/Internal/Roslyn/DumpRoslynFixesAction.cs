/*
 * Internal Visual Studio group action that asks the Roslyn actions interop to dump Roslyn code
 * fixes. It is offered only when that interop exists and reports Roslyn as available.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Internal;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Actions.Internal;


namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.Roslyn
{
  [Action("Dump Roslyn Fixes")]
  public class DumpRoslynFixesAction : IExecutableAction, IInsertLast<VisualStudioInternalGroup>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // The ?. and ?? false operators combine two checks. A missing interop yields null, which
      // becomes false, and an IsRoslynAvailable value of false also disables the item.
      return context.TryGetComponent<IBackendToVisualStudioInternalRoslynActionsInterop>()?.IsRoslynAvailable.Value ?? false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // The null-conditional call makes Execute a no-op if the Roslyn interop can't be resolved.
      context.TryGetComponent<IBackendToVisualStudioInternalRoslynActionsInterop>()?.DumpRoslynFixes();
    }
  }
}
