/*
 * Action in the Visual Studio internal projects menu that asks the solution actions interop to
 * dump the IWorkspace. It is enabled only while that interop can be resolved, and its Update is
 * marked as needing the main thread.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.InternalMenu;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.Actions.Internal;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.ProjectModel
{
  [Action("Dump IWorkspace")]
  public class DumpIWorkspaceAction : IExecutableAction, IInsertLast<VisualStudioIntoInternalProjectsMenu>, INeedMainThreadToUpdateAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // Availability depends solely on whether the solution actions interop can be found in the
      // context.
      return context.TryGetComponent<IBackendToVisualStudioInternalSolutionActionsInterop>() != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // The null-conditional call makes Execute a no-op when the interop is not available.
      context.TryGetComponent<IBackendToVisualStudioInternalSolutionActionsInterop>()?.DumpIWorkspace();
    }
  }
}
