/*
 * Asks the front-to-back interop to resynchronize projects from disk when the base tracker reports
 * file-system changes to project marks. A project-level reload sends the locations of the changed
 * projects. A solution-level reload sends an empty path list, and its changed marks are only
 * logged. Neither override waits for the synchronization to finish.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Components;
using JetBrains.Application.FileSystemTracker;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.LiveTracking;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.ProjectsHost.LiveTracking;
using JetBrains.Util;
using JetBrains.Util.Special;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.LiveTracking
{
  [ProjectsHostComponent(Instantiation.ContainerAsyncAnyThreadSafe)]
  public class MelbeTraFileSystemChangeTracker : ProjectHostFileSystemChangeTrackerBase
  {
    /// <summary>
    /// Receives every reload request from both overrides; it is set once in the constructor.
    /// </summary>
    private readonly IProjectModelSynchronizerFromDiskFrontToBackInterop myProjectModelSynchronizerFromDiskFrontToBackInterop;

    public MelbeTraFileSystemChangeTracker(Lifetime lifetime,
      ILogger logger,
      IShellLocks locks,
      ISolutionMark solutionMark,
      IFileSystemTracker fileSystemTracker,
      FileContentTracker fileContentTracker,
      IImmutableEnumerable<IProjectMarkChangeProvider> providers,
      IProjectModelSynchronizerFromDiskFrontToBackInterop projectModelSynchronizerFromDiskFrontToBackInterop)
      : base(lifetime, logger, locks, solutionMark, fileSystemTracker, fileContentTracker, providers)
    {
      myProjectModelSynchronizerFromDiskFrontToBackInterop = projectModelSynchronizerFromDiskFrontToBackInterop;
    }

    protected override void ReloadProjects(HashSet<IProjectMark> projectChanges)
    {
      Logger.Verbose("Reload projects: {0}", projectChanges.QuoteSetIfNeeded());
      // Mapping the marks to their locations through a set collapses marks that share a location,
      // so each path is requested once.
      var jetHashSet = projectChanges.Select(mark => mark.Location).ToJetHashSet();
      // The call is fire-and-forget: the method returns without awaiting the returned work, and
      // the string only labels this reload.
      myProjectModelSynchronizerFromDiskFrontToBackInterop.SynchronizeProjectsAsync("Reload projects on file system change", jetHashSet.ToList());
    }

    protected override void ReloadSolutionAndProjects(HashSet<IProjectMark> projectChanges)
    {
      Logger.Verbose("Reload solution and projects: {0}", projectChanges.QuoteSetIfNeeded());
      // Unlike ReloadProjects, this sends no project paths at all, so the changed marks reach only
      // the verbose log above.
      myProjectModelSynchronizerFromDiskFrontToBackInterop.SynchronizeProjectsAsync("Reload solution and projects on file system change", EmptyList<VirtualFileSystemPath>.Instance);
    }
  }
}
