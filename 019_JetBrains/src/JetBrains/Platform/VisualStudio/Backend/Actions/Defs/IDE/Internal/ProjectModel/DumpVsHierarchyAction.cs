/*
 * Internal action with a fixed id that asks the hierarchy dump interop to dump the Visual Studio
 * hierarchy. It is enabled only while that interop is registered.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.Actions.Internal;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.ProjectModel
{
  [Action("Dump VsHierarchy",
          Id = 1031)]
  public class DumpVsHierarchyAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // Availability depends only on whether the hierarchy dump interop resolves.
      return context.TryGetComponent<IBackendToVisualStudioDumpVsHierarchyInterop>() != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // Execute resolves the same interop with GetComponent and requests the dump without
      // arguments.
      context.GetComponent<IBackendToVisualStudioDumpVsHierarchyInterop>().DumpVsHierarchy();
    }
  }
}
