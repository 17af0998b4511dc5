/*
 * Overrides two reload hooks of the base file system change tracker and turns each into a
 * synchronization request sent through the front-to-back project model interop. For a
 * project-level reload, the request lists the locations of the changed project marks. For a
 * solution-level reload, the changed marks are only logged and the request carries an empty set of
 * paths. Both hooks write the changed marks to the trace log before sending.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.FileSystemTracker;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.LiveTracking;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.ProjectsHost.Impl.SolutionHost;
using JetBrains.ProjectModel.ProjectsHost.Utils;
using JetBrains.Util;
using JetBrains.Util.Special;
using Platform.VisualStudio.Protocol.FrontToBack.ProjectModel;

namespace Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.LiveTracking
{
  [ProjectsHostComponent]
  public class MelbeTraFileSystemChangeTracker : RiderFileSystemChangeTrackerBase
  {
    private readonly IProjectModelSynchronizerFromDiskFrontToBackInterop myProjectModelSynchronizerFromDiskFrontToBackInterop;

    public MelbeTraFileSystemChangeTracker(Lifetime lifetime, ILogger logger, IShellLocks locks,  ISolutionMark solutionMark, IFileSystemTracker fileSystemTracker,
      FileContentTracker fileContentTracker, IEnumerable<IProjectMarkChangeProvider> providers,
      IProjectModelSynchronizerFromDiskFrontToBackInterop projectModelSynchronizerFromDiskFrontToBackInterop)
      : base(lifetime, logger, locks, solutionMark, fileSystemTracker, fileContentTracker, providers)
    {
      myProjectModelSynchronizerFromDiskFrontToBackInterop = projectModelSynchronizerFromDiskFrontToBackInterop;
    }

    protected override void ReloadProjects(HashSet<IProjectMark> projectChanges)
    {
      myLogger.Trace("Reload projects: {0}", projectChanges.QuoteSetIfNeeded());
      // Marks that share a location collapse in the hash set, so two marks at one path give a
      // single entry.
      var projectsToReload = projectChanges.Select(mark => mark.Location).ToJetHashSet(); 
      myProjectModelSynchronizerFromDiskFrontToBackInterop.SynchronizeProjectsAsync("Reload projects on file system change", projectsToReload);
    }

    protected override void ReloadSolutionAndProjects(HashSet<IProjectMark> projectChanges)
    {
      myLogger.Trace("Reload solution and projects: {0}", projectChanges.QuoteSetIfNeeded());
      // Only the reason string differs from the project hook; the path set is always empty here.
      myProjectModelSynchronizerFromDiskFrontToBackInterop.SynchronizeProjectsAsync("Reload solution and projects on file system change", JetHashSet<FileSystemPath>.Empty);
    }
  }
}
