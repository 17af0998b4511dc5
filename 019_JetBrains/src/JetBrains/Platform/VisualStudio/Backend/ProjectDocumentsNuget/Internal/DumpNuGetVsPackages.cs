/*
 * Internal menu action that asks the Visual Studio NuGet interop to dump the installed packages of
 * the project in the current data context. It is inserted first in the NuGet dump action group.
 */
using System.Windows;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.IDE.Internal.NuGet;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.NuGet.Internal;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Search;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocumentsNuget.Internal
{
  [Action("Dump NuGet VS.GetInstalledPackages")]
  public class DumpNuGetVsPackages : IExecutableAction, IInsertFirst<NuGetDumpActionGroup>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // The action is enabled only when the context holds a project.
      return context.GetData(ProjectModelDataConstants.PROJECT) != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      IProject project = context.GetData(ProjectModelDataConstants.PROJECT);
      // Execute checks again and does nothing when there is no project.
      if (project == null)
        return;

      // When the interop component cannot be obtained from the context, the null-conditional call
      // makes this a no-op.
      context.TryGetComponent<IBackendToVisualStudioNuGetActionsInterop>()
        ?.DumpNuGetVsPackages(project.ToProjectSearchDescriptor());
    }
  }
}
