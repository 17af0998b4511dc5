/*
 * Asks the frontend interop to refresh every project touched by a target framework change that the
 * detector reports for a path. Each notification is queued on the shell locks and then run under a
 * read lock. The project items at that path are mapped to their projects, repeats removed, and the
 * projects sent to UpdateProjectsAsync in one batch with the TargetFrameworkChange reason.
 */
using System;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;
using Platform.VisualStudio.Protocol.FrontToBack;


namespace Platform.VisualStudio.Backend.ProjectModel {

  [SolutionInstanceComponent]
  public class RefreshProjectOnTargetFrameworkChange {

    public RefreshProjectOnTargetFrameworkChange(Lifetime lifetime, ISolution solution, ITargetFrameworkIdDetector detector, IVisualStudioToBackendInterop interop, IShellLocks locks) {
      detector.TargetFrameworkIdsChanged.Advise(lifetime, path => {
        var name = "TargetFrameworkId changed for " + path;
        locks.ExecuteOrQueue(lifetime, name, () => {
          locks.ExecuteOrQueueWithReadLockWhenReadLockAvailable(lifetime, name + "::inner", TimeSpan.FromMilliseconds(50), () => {
            // Null items are dropped before GetProject is called, and several items in one project
            // give one descriptor after Distinct; a path matching no items sends an empty list.
            var projects = solution.FindProjectItemsByLocation(path).WhereNotNull().Select(projectItem => projectItem.GetProject()).Distinct().Select(project => project.ToProjectSearchDescriptor()).ToList();
            interop.UpdateProjectsAsync(projects, ProjectUpdateReason.TargetFrameworkChange);
          });
        });
      });
    }
  }
}
