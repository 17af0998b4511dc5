/*
 * Internal action with a fixed id that dumps the hierarchy selected in Visual Studio. Whether the
 * item is enabled is decided by the selected hierarchy interop, in an Update marked as needing the
 * main thread. The dump request itself goes to a separate interop, resolved with GetComponent.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.Actions.Internal;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.ProjectModel
{
  [Action("Dump Selected Hierarchy",
          Id = 5542)]
  public class DumpSelectedHierarchyAction : IExecutableAction, INeedMainThreadToUpdateAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // The item is enabled only while the selection interop reports at least one selected
      // hierarchy item.
      return context.TryGetComponent<ISelectedHierarchyInterop>().AnySelectedHierarchyItem();
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      context.GetComponent<IBackendToVisualStudioDumpSelectedHierarchyInterop>().DumpSelectedHierarchyAsync();
    }
  }
}
