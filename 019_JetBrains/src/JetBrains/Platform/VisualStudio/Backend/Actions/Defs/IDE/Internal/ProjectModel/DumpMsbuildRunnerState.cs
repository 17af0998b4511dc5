/*
 * Action in the internal projects menu, registered under a fixed action id. It asks the solution
 * actions interop to dump the MSBuild runner state and is enabled only while that interop is
 * available.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.InternalMenu;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.Actions.Internal;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.ProjectModel
{
  [Action("DumpMsbuildRunnerState",
          "Dump Msbuild Runner State",
          Id = 9620)]
  public class DumpMsbuildRunnerState : IExecutableAction, IInsertLast<InternalProjectsMenu>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // The item is enabled exactly when the solution actions interop resolves from the context.
      return context.TryGetComponent<IBackendToVisualStudioInternalSolutionActionsInterop>() != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // The null-conditional call skips the dump if the interop cannot be resolved when the action
      // runs.
      context.TryGetComponent<IBackendToVisualStudioInternalSolutionActionsInterop>()?.DumpMsbuildRunnerState();
    }
  }
}
