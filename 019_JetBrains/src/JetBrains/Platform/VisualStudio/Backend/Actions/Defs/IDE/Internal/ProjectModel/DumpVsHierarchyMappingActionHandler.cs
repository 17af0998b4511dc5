/*
 * Internal action with a fixed id that asks the solution actions interop to dump the Visual Studio
 * hierarchy mapping. It is enabled whenever a solution is present in the data context.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.Actions.Internal;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.ProjectModel
{
  [Action("Dump VsHierarchy Mapping",
          Id = 1824)]
  public class DumpVsHierarchyMappingActionHandler : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // Availability depends only on the solution data constant being set in the context, not on
      // whether the interop is registered.
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      return solution != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // Execute resolves the solution actions interop with GetComponent and requests the mapping
      // dump without passing the solution.
      context.GetComponent<IBackendToVisualStudioInternalSolutionActionsInterop>().DumpVsHierarchyMapping();
    }
  }
}
