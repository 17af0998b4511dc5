/*
 * When the detected target framework ids change for a path, finds the projects owning items at
 * that path and asks the frontend interop to update them as a files change.
 */
using System;
using System.Linq;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel
{
  [SolutionInstanceComponent(Instantiation.ContainerAsyncAnyThreadSafe)]
  public class RefreshProjectOnTargetFrameworkChange
  {
    public RefreshProjectOnTargetFrameworkChange(Lifetime lifetime, ISolution solution, ITargetFrameworkIdDetector detector,
      IVisualStudioToBackendInterop interop, IShellLocks locks)
    {
      detector.TargetFrameworkIdsChanged.Advise(lifetime, path =>
      {
        var message = "TargetFrameworkId changed for " + path;
        // The work is queued twice: first through the shell locks, then again until a read lock is
        // available, because the project item search below runs under that read lock.
        locks.ExecuteOrQueue(lifetime, message, () =>
        {
          locks.ExecuteOrQueueWithReadLockWhenReadLockAvailable(lifetime, message + "::inner", TimeSpan.FromMilliseconds(50), () =>
          {
            // If several items found at the path belong to one project, Distinct sends that
            // project only once. An empty list is still sent when nothing matches the path.
            var projectSearchDescriptors = solution.FindProjectItemsByLocation(path)
              .WhereNotNull()
              .Select(projectItem => projectItem.GetProject())
              .Distinct()
              .Select(project => project.ToProjectSearchDescriptor())
              .ToList();
            interop.UpdateProjectsAsync(projectSearchDescriptors, ProjectUpdateReason.FilesChange);
          });
        });
      });
    }
  }
}
