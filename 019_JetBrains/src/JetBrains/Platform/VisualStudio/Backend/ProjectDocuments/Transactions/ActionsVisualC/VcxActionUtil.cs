/*
 * Refreshes a C++ project in Solution Explorer under a read lock, and refreshes the project editor
 * only when the Solution Explorer call returns true.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.ProjectModel;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.ActionsVisualC
{
  public static class VcxActionUtil
  {
    public static void RefreshProjectInSolutionExplorer([NotNull] IShellLocks locks,
      [NotNull] ISolutionExplorerInterop solutionExplorer,
      [NotNull] IProjectItem projectItem,
      [NotNull] IVcxProjectModelEditorInterop vcxProjectModelEditorInterop)
    {
      locks.ExecuteOrQueueReadLock("Project.Refresh", () =>
      {
        // The work may run later from the queue, so validity and the project are checked when it
        // runs, not when it is requested.
        if (!projectItem.IsValid())
          return;

        var project = projectItem.GetProject();
        if (project == null)
          return;

        var refreshed = solutionExplorer.ShowInSolutionExplorer(project.ToProjectSearchDescriptor(), true);
        if (refreshed)
          vcxProjectModelEditorInterop.Refresh();
      });  
    }
  }
}
