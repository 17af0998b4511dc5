/*
 * Declares the front-to-back surface for syncing projects from disk. It exposes recent sync errors
 * as a property and the projects updated from disk as a signal. It also offers calls to sync a set
 * of project files, schedule the initial sync, and pause syncing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Settings;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.FrontToBack.ProjectModel
{
  public interface IProjectModelSynchronizerFromDiskFrontToBackInterop
  {
    IProperty<string> RecentSyncErrors { get; }
    ISignal<IReadOnlyList<IProjectSearchDescriptor>> ProjectsUpdatedFromDisk { get; }
    /// <summary>
    /// The reason string travels with the set of project file paths; the Task result is a bool.
    /// </summary>
    Task<bool> SynchronizeProjectsAsync(string reason, [NotNull] JetHashSet<FileSystemPath> projectFilePaths);
    /// <summary>
    /// The flag says whether the project model was loaded from cache.
    /// </summary>
    Task<bool> ScheduleInitialProjectSync(bool isProjectModelLoadedFromCache);
    /// <summary>
    /// The pause is scoped by the given lifetime.
    /// </summary>
    Task PauseSyncAsync(Lifetime lifetime, string reason);
  }
}
