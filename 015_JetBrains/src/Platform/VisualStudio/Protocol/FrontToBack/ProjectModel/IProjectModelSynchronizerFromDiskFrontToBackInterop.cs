/*
 * Contract for syncing projects from disk. It holds recent sync errors in a string property and
 * publishes updated project descriptors through a signal. Async calls synchronize a given set of
 * project files with a reason string, schedule the initial sync, and pause syncing for a given
 * lifetime.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;

namespace Platform.VisualStudio.Protocol.FrontToBack.ProjectModel
{
  public enum ProjectSyncMode
  {
    FULLY_COM, BACKEND_LOAD_COM_WRITE, FULLY_BACKEND
  }

  public interface IProjectModelSynchronizerFromDiskFrontToBackInterop
  {
    IProperty<string> RecentSyncErrors { get; }
    // Use the signal centrally for all project updates, independently of structured logging
    ISignal<IReadOnlyList<IProjectSearchDescriptor>> ProjectsUpdatedFromDisk { get; }

    Task<bool> SynchronizeProjectsAsync(string reason, [NotNull] JetHashSet<FileSystemPath> projectFilePaths);
    Task<bool> ScheduleInitialProjectSync(bool isProjectModelLoadedFromCache);
    Task PauseSyncAsync(Lifetime lifetime, string reason);
  }
}
