/*
 * Refreshes a Visual C++ project's view after an edit. The work runs under a read lock, either now
 * or queued. It is skipped when the item is no longer valid or has no project, and the interop
 * refresh happens only if the solution explorer reports that it showed the project.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using Platform.VisualStudio.Protocol.BackToFront.ProjectModel;

namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.ActionsVisualC
{
  public static class VcxActionUtil
  {
    public static void RefreshProjectInSolutionExplorer([NotNull] IShellLocks locks, [NotNull] ISolutionExplorer solutionExplorer,
      [NotNull] IProjectItem projectItem, [NotNull] IVcxProjectModelEditorInterop vcxProjectModelEditorInterop)
    {
      // The item can become invalid before queued work runs, so validity and the project are
      // re-checked inside the callback.
      locks.ExecuteOrQueueReadLock("Project.Refresh", () =>
      {
        if (!projectItem.IsValid()) return;

        var project = projectItem.GetProject();
        if (project == null) return;

        if (solutionExplorer.ShowInSolutionExplorer(project, true))
        {
          vcxProjectModelEditorInterop.Refresh();
        }
      });
    }
  }
}
