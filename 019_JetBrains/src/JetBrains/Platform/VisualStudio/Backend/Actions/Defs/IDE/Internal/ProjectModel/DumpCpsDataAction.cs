/*
 * Action in the Visual Studio internal projects menu that asks the solution actions interop to
 * dump CPS data for the hierarchy selected in Visual Studio. It is enabled only when the solution
 * actions interop is available and the selected hierarchy interop reports a selected item. The
 * dump itself is produced behind the interop.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.InternalMenu;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.Actions.Internal;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.ProjectModel
{
  [Action("Dump CPS data for selected hierarchy")]
  public class DumpCpsDataAction : IExecutableAction, IInsertLast<VisualStudioIntoInternalProjectsMenu>, INeedMainThreadToUpdateAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var selectedHierarchyInterop = context.TryGetComponent<ISelectedHierarchyInterop>();
      // Both conditions must hold. The && operator tests for the solution interop first and only
      // then asks the selection interop whether any item is selected.
      return context.TryGetComponent<IBackendToVisualStudioInternalSolutionActionsInterop>() != null &&
             selectedHierarchyInterop.AnySelectedHierarchyItem();
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // Execute does not recheck the selection. It relies on Update having enabled the item and
      // skips the call if the interop is missing.
      context.TryGetComponent<IBackendToVisualStudioInternalSolutionActionsInterop>()?.DumpCpsData();
    }
  }
}
