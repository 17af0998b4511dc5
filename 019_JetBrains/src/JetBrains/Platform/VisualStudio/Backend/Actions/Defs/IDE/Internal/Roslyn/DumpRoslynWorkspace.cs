/*
 * Action in the Visual Studio internal projects menu, registered under a fixed id. It asks the
 * Roslyn actions interop to dump the Roslyn workspace and is enabled only when that interop
 * reports Roslyn as available.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.InternalMenu;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Actions.Internal;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.Roslyn
{
  [Action("DumpRoslynWorkspace",
          "Dump Roslyn Workspace",
          Id = 1989)]
  public class DumpRoslynWorkspace : IExecutableAction, IInsertLast<VisualStudioIntoInternalProjectsMenu>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // Both a missing interop and an IsRoslynAvailable value of false leave the item disabled,
      // via the ?? false fallback.
      return context.TryGetComponent<IBackendToVisualStudioInternalRoslynActionsInterop>()?.IsRoslynAvailable.Value ?? false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // The null-conditional call means nothing happens if the interop can't be resolved when the
      // action runs.
      context.TryGetComponent<IBackendToVisualStudioInternalRoslynActionsInterop>()?.DumpRoslynWorkspace();
    }
  }
}
