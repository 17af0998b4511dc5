/*
 * Internal action that asks the solution actions interop to write a project's file as it would
 * look if saved. Both Update and Execute go through GetProjectToDump, which turns the project in
 * the data context into a search descriptor. As a result, the action is enabled only when a
 * project is in context, and Execute reads the project again rather than reusing Update's result.
 */
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.Actions.Internal;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Search;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.ProjectModel
{
  [Action("DumpMsbuildProject", "Dumps .csproj to file as if it is saved")]
  [ZoneMarker(typeof(IInternalVisibilityZone))]
  public class DumpMsbuildProjectAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return GetProjectToDump(context) != null;
    }

    [CanBeNull]
    private static IProjectSearchDescriptor GetProjectToDump(IDataContext dataContext)
    {
      var project = dataContext.GetData(ProjectModelDataConstants.PROJECT);
      return project?.ToProjectSearchDescriptor();
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var psd = GetProjectToDump(context);
      // A null descriptor here means there is no project in context, so nothing is dumped.
      if (psd == null)
        return;

      // Unlike Update, this step needs the solution actions interop, which is resolved with
      // GetComponent.
      context.GetComponent<IBackendToVisualStudioInternalSolutionActionsInterop>().DumpMsbuildProject(psd);
    }
  }
}
