/*
 * Keeps the project model in step with project files on disk by building descriptors from the
 * current settings request and applying them through the interop layer. A three-state field
 * decides what a change of that request does: before initial sync it starts the shared initial
 * build, during initial sync it is only flagged, and once running it is executed at once. The
 * initial sync runs as a solution load task that awaits the shared build, applies it and holds a
 * barrier on the next load stage until it finishes. A load task at the Done stage switches to
 * running, replays a flagged change and starts watching pause reasons. Explicit resync calls made
 * while paused are merged into a pending set that is replayed when the last pause reason goes
 * away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.ProjectsHost.Impl;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Tasks;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using JetBrains.Util.DataFlow;
using JetBrains.Util.Logging;
using JetBrains.Util.Special;
using JetBrains.Util.Threading;
using Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder;
using Platform.VisualStudio.Protocol.FrontToBack;
using Platform.VisualStudio.Protocol.FrontToBack.ProjectModel;

namespace Platform.VisualStudio.Backend.ProjectModel.RdProjectModel
{
    internal class ProjectModelSynchronizerFromDisk : IProjectModelSynchronizerFromDiskFrontToBackInterop
    {
        /// <summary>
        /// Constructor lifetime; it bounds the initial descriptor build, the initial apply and
        /// every resync started by SynchronizeProjectsAsync.
        /// </summary>
        private readonly Lifetime myLifetime;
        private readonly ILogger myLogger;
        private readonly ISolutionLoadTasksScheduler myLoadTasksScheduler;
        private readonly IProjectModelDescriptorBuilderFromDisk myDescriptorBuilder;
        private readonly IVisualStudioToBackendInterop myInterop;
        private readonly ProjectModelSynchronizerFromDiskSettings mySettings;

        /// <summary>
        /// Shared initial descriptor build, started either by the first request change or by
        /// ScheduleProjectSync, and cleared once the initial sync task has applied it.
        /// </summary>
        [CanBeNull]
        private Task<BuildDescriptorResult> myInitialBuildDescriptorsTask;

        /// <summary>
        /// Moves to INITIAL_SYNC on the first request change or ScheduleProjectSync call, and to
        /// RUNNING only in the Done-stage load task.
        /// </summary>
        private State myState;
        /// <summary>
        /// Lets the Done-stage task replay only the latest request value once, instead of acting on
        /// each change made during initial sync.
        /// </summary>
        private bool myWasBuildDescriptorChangeWhileInitialSync;

        private enum State { BEFORE_INITIAL_SYNC, INITIAL_SYNC, RUNNING }

        /// <summary>
        /// While any reason is present, SynchronizeProjectsAsync queues paths instead of syncing;
        /// PauseSyncAsync adds a reason together with the caller's lifetime.
        /// </summary>
        private readonly Reasons<string> myPauseSyncReasons;

        private readonly object myPendingSyncLock = new object();
        /// <summary>
        /// Null means nothing is pending, an empty set means reload all projects, and a non-empty
        /// set lists the project files to reload.
        /// </summary>
        private JetHashSet<FileSystemPath> myPendingSyncProjectPaths;

        public ProjectModelSynchronizerFromDisk(Lifetime lifetime, ILogger logger,
            ISolutionLoadTasksScheduler loadTasksScheduler,
            IProjectModelDescriptorBuilderFromDisk descriptorBuilder,
            IVisualStudioToBackendInterop interop,
            ProjectModelSynchronizerFromDiskSettings settings)
        {
            myLifetime = lifetime;
            myLogger = logger;
            myLoadTasksScheduler = loadTasksScheduler;
            myDescriptorBuilder = descriptorBuilder;
            myInterop = interop;
            mySettings = settings;
            ProjectsUpdatedFromDisk =
                new Signal<IReadOnlyList<IProjectSearchDescriptor>>(lifetime, $"{nameof(ProjectModelSynchronizerFromDisk)}::{nameof(ProjectsUpdatedFromDisk)}");

            myPauseSyncReasons = new Reasons<string>(lifetime, $"{nameof(ProjectModelSynchronizerFromDisk)}::PauseSyncReasons", logger, false);
            RecentSyncErrors = new Property<string>(lifetime, $"{nameof(ProjectModelSynchronizerFromDisk)}::{nameof(RecentSyncErrors)}");

            // The first callback from ForEachValue carries the value present at subscription; this
            // flag drops it so only later changes trigger work.
            var isAck = true;
            settings.BuildDescriptorRequest.ForEachValue(lifetime, (requestLifetime, request) =>
            {
                if (isAck)
                {
                    logger.Trace("Ignore BuildDescriptorRequest value on subscription");
                    isAck = false;
                    return;
                }

                // A null request changes neither the state nor any flag.
                if (request == null) return;

                logger.Trace("New BuildDescriptorRequest while {0}", myState);
                switch (myState)
                {
                    case State.BEFORE_INITIAL_SYNC:
                        // The null check keeps a single initial build;
                        // TryScheduleInitialBuildDescriptors reads the settings value, which is
                        // this new request.
                        if (myInitialBuildDescriptorsTask == null)
                        {
                            myInitialBuildDescriptorsTask = TryScheduleInitialBuildDescriptors();
                        }
                        myState = State.INITIAL_SYNC;
                        break;
                    case State.INITIAL_SYNC:
                        logger.Trace("BuildDescriptorRequest changed but immediate build descriptors prohibited");
                        myWasBuildDescriptorChangeWhileInitialSync = true;
                        return;
                    case State.RUNNING:
                        logger.Trace("BuildDescriptorRequest changed");

                        // The per-value lifetime is checked between projects in
                        // ApplyBuildDescriptorsAsync, so ending it stops the apply partway; errors
                        // are caught inside, so NoAwait drops only a bool.
                        ExecuteBuildDescriptorRequestAsync(requestLifetime, request, REQUEST_FLAGS).NoAwait();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            });

            // Runs at the Done stage, so RUNNING and the pause watch begin only after the solution
            // load tasks of earlier stages.
            loadTasksScheduler.EnqueueTask(new SolutionLoadTask("Run build descriptors after done if there was change",
                SolutionLoadTaskKinds.Done, () =>
                {
                    myState = State.RUNNING;

                    if (myWasBuildDescriptorChangeWhileInitialSync)
                    {
                        var buildDescriptorRequest = settings.BuildDescriptorRequest.Value;
                        logger.Trace("AfterDone: there was a change in build descriptor request. Request {0}",
                            buildDescriptorRequest != null ? "exists" : "does not exist");

                        if (buildDescriptorRequest != null)
                        {
                            // Replayed with the constructor lifetime, not a per-value lifetime.
                            ExecuteBuildDescriptorRequestAsync(lifetime, buildDescriptorRequest, REQUEST_FLAGS).NoAwait();
                        }
                    }

                    // Advise_NoAcknowledgement skips the current value; only a change to true,
                    // meaning the last pause reason is gone, resumes syncing.
                    myPauseSyncReasons.AreEmpty.Change.Advise_NoAcknowledgement(lifetime, args =>
                    {
                        if (!args.HasNew || !args.New)
                        {
                            return;
                        }

                        JetHashSet<FileSystemPath> pendingSyncProjectPaths;
                        // Taking and clearing the set under the lock means paths queued after this
                        // point start a new pending set.
                        lock (myPendingSyncLock)
                        {
                            pendingSyncProjectPaths = myPendingSyncProjectPaths;
                            myPendingSyncProjectPaths = null;
                        }

                        if (pendingSyncProjectPaths == null)
                        {
                            return;
                        }
                        myLogger.Trace($"Sync unpaused, resync {pendingSyncProjectPaths.Count} paths");
                        // An empty pending set reaches SynchronizeProjectsAsync as empty paths,
                        // which reloads every project; if a pause was added again meanwhile, the
                        // paths are queued again.
                        SynchronizeProjectsAsync("Unpaused", pendingSyncProjectPaths).NoAwait();
                    });
                }));
        }

        [CanBeNull]
        private Task<BuildDescriptorResult> TryScheduleInitialBuildDescriptors()
        {
            BuildDescriptorsRequest request = mySettings.BuildDescriptorRequest.Value;
            // With no request there is nothing to build, so callers fall back to the existing task
            // or an empty result.
            if (request == null)
            {
                myLogger.Trace("TryScheduleInitialBuildDescriptors: No projects to load from disk");
                return null;
            }

            myLogger.Trace("TryScheduleInitialBuildDescriptors started.");
            Task<BuildDescriptorResult> descriptorsTask = myDescriptorBuilder.RequestBuildDescriptorsAsync(myLifetime, request);
            return descriptorsTask;
        }

        /// <summary>
        /// The returned task completes with true after the load task ends, even when awaiting or
        /// applying the descriptors fails. Descriptor source order: the shared initial task, else a
        /// new build, else BuildDescriptorResult.Empty, which applies zero projects and returns
        /// true.
        /// </summary>
        Task<bool> ScheduleProjectSync(ISolutionLoadTasksScheduler scheduler, SolutionLoadTaskKinds solutionLoadTaskKinds, UpdateFlags updateFlags)
        {
            myLogger.Trace("ScheduleProjectSync at {0} started. UpdateFlags: {1}", solutionLoadTaskKinds, updateFlags);

            if (myState == State.BEFORE_INITIAL_SYNC) myState = State.INITIAL_SYNC;
            var descriptorsTask = myInitialBuildDescriptorsTask ?? TryScheduleInitialBuildDescriptors() ?? Task.FromResult(BuildDescriptorResult.Empty);

            var tcs = new TaskCompletionSource<bool>();
            scheduler.EnqueueTask(new SolutionLoadTask(
                "Sync projects from disk", solutionLoadTaskKinds,
                async () =>
                {
                    myLogger.Trace("Initial project sync at {0}. Update flags: {1}", solutionLoadTaskKinds, updateFlags);
                    // Tasks of the following stage wait on this barrier until it is disposed in
                    // the finally block, even if the apply fails.
                    var barrier = scheduler.SetTasksBarrierOnNextKind(solutionLoadTaskKinds, "Wait for project model load from disk");
                    try {
                        var descriptors = await descriptorsTask;
                        await ApplyBuildDescriptorsAsync(myLifetime, updateFlags, descriptors);
                        myLogger.Trace("Initial project sync at {0} completed. Update flags: {1}", solutionLoadTaskKinds, updateFlags);
                    }
                    finally {
                        barrier.Dispose();
                        tcs.SetResult(true);
                        // After clearing, a later ScheduleProjectSync call starts a fresh build
                        // instead of reusing this result.
                        myInitialBuildDescriptorsTask = null;
                    }
                }));
            return tcs.Task;
        }

        /// <summary>
        /// Same flags as the initial sync after a cache load, including the flag that lets newer
        /// disk data overwrite reconciled projects.
        /// </summary>
        private const UpdateFlags REQUEST_FLAGS =
            UpdateFlags.AddProjectItemsOnDemand | UpdateFlags.LoadDataFromDisk 
            | UpdateFlags.OverwriteReconciledProjectsIfDataFromDiskIsNewer
            | UpdateFlags.InHostSolutionLoadTask;

        /// <summary>
        /// Builds descriptors, then applies them, returning false on cancellation or any exception.
        /// ApplyBuildDescriptorsAsync catches its own exceptions, so these handlers mainly cover
        /// failures of the descriptor build.
        /// </summary>
        private async Task<bool> ExecuteBuildDescriptorRequestAsync(Lifetime requestLifetime,
            [NotNull] BuildDescriptorsRequest request, UpdateFlags updateFlags)
        {
            myLogger.Trace("ExecuteBuildDescriptorRequestAsync started. UpdateFlags: {0}", updateFlags);

            try
            {
                var descriptors = await myDescriptorBuilder.RequestBuildDescriptorsAsync(requestLifetime, request);
                var res = await ApplyBuildDescriptorsAsync(requestLifetime, updateFlags, descriptors);
                // Errors are published only when both building and applying succeed.
                // A cancelled or failed run leaves the previous value.
                if (res)
                {
                    RecentSyncErrors.Value = descriptors.Errors;
                }
                return res;
            }
            catch (OperationCanceledException)
            {
                myLogger.Trace("Sync projects from disk canceled");
                return false;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return false;
            }
        }

        private async Task<bool> ApplyBuildDescriptorsAsync(Lifetime requestLifetime, UpdateFlags updateFlags, BuildDescriptorResult descriptors)
        {
            try
            {
                myLogger.Trace("ApplyBuildDescriptorsAsync {0}. Errors: '{1}'. UpdateFlags: {2}", descriptors.ProjectDescriptors.Count, descriptors.Errors, updateFlags);
                // Liveness is checked before and after each awaited update; cancelling partway
                // leaves earlier projects updated and their signals already fired, while
                // references are not updated.
                foreach (var (p, _) in descriptors.ProjectDescriptors)
                {
                    if (requestLifetime.IsNotAlive)
                    {
                        throw new OperationCanceledException(requestLifetime);
                    }

                    var project = await myInterop.UpdateOrCreateProjectAsync(p, updateFlags);

                    if (requestLifetime.IsNotAlive)
                    {
                        throw new OperationCanceledException(requestLifetime);
                    }

                    // One single-element list is fired per project, right after that project is
                    // updated or created.
                    ProjectsUpdatedFromDisk.Fire(new []{ project.ToProjectSearchDescriptor() });
                }

                // One reference request is built per project descriptor; a null second element is
                // passed as an empty reference list.
                var updateProjectReferencesRequests = descriptors.ProjectDescriptors.Select(pair =>
                        Pair.Of(pair.First.ToProjectSearchDescriptor(),
                            (IList<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>) (pair.Second?.ProjectReferences
                                                                                    ?? EmptyList<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>.Instance)))
                    .ToList();

                // Zero only when the result has no project descriptors, as with
                // BuildDescriptorResult.Empty.
                if (updateProjectReferencesRequests.Count == 0)
                {
                    myLogger.Trace("No projects to update references");
                }
                else
                {
                    myLogger.Trace("Updating references of {0} projects", updateProjectReferencesRequests.Count);
                    await myInterop.UpdateProjectReferencesAsync(updateProjectReferencesRequests,
                        (updateFlags & UpdateFlags.OverwriteReconciledProjectsIfDataFromDiskIsNewer) != 0);
                }
                myLogger.Trace("ApplyBuildDescriptorsAsync completed");
                return true;
            }

            catch (OperationCanceledException)
            {
                myLogger.Trace("ApplyBuildDescriptorsAsync canceled");
                return false;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return false;
            }
        }

        public IProperty<string> RecentSyncErrors { get; }

        public ISignal<IReadOnlyList<IProjectSearchDescriptor>> ProjectsUpdatedFromDisk { get; }

        public Task PauseSyncAsync(Lifetime lifetime, string reason)
        {
            myLogger.Trace("Sync paused because of " + reason);
            myPauseSyncReasons.AddReason(lifetime, reason);
            // The pause takes effect at once, so the returned task is already completed.
            return Task.CompletedTask;
        }

        public async Task<bool> SynchronizeProjectsAsync(string reason, JetHashSet<FileSystemPath> projectFilePaths)
        {
            myLogger.Trace("SynchronizeProjectsAsync: {0}, paths={1}", reason, GeneralUtil.QuoteSetIfNeeded(projectFilePaths));

            var buildDescriptorRequest = mySettings.BuildDescriptorRequest.Value;
            // With no request nothing is synced or queued, even while paused.
            if (buildDescriptorRequest == null)
            {
                myLogger.Trace("No current request. Ignoring.");
                return false;
            }

            if (!myPauseSyncReasons.AreEmpty.Value)
            {
                lock (myPendingSyncLock)
                {
                    // Merge rules: null takes a copy of the paths, non-empty plus empty becomes
                    // empty (reload all), non-empty plus non-empty becomes the union, and an
                    // already-empty set stays empty. Example: pending {A} plus {B} gives {A, B};
                    // adding {} gives {}; adding {C} then leaves {}.
                    if (myPendingSyncProjectPaths == null)
                    {
                        // A copy, so later changes to the caller's set do not alter the pending
                        // set.
                        myPendingSyncProjectPaths = new JetHashSet<FileSystemPath>(projectFilePaths);
                    }
                    else if (!myPendingSyncProjectPaths.IsEmpty())
                    {
                        if (projectFilePaths.IsEmpty())
                        {
                            // The shared empty set is never added to, because an empty pending set
                            // skips both branches.
                            myPendingSyncProjectPaths = JetHashSet<FileSystemPath>.Empty;
                        }
                        else
                        {
                            myPendingSyncProjectPaths.AddRange(projectFilePaths);
                        }
                    }
                }
                myLogger.Trace($"Sync is paused, adding {projectFilePaths.Count} pending paths");
                return false;
            }

            const UpdateFlags flags = REQUEST_FLAGS;
            // Empty paths mean a full reload using the unchanged settings request.
            if (projectFilePaths.IsEmpty())
            {
                myLogger.Trace("Reload all projects");
                var res = await ExecuteBuildDescriptorRequestAsync(myLifetime, buildDescriptorRequest, flags);
                return res;
            }

            myLogger.Trace("Reload projects: {0}", GeneralUtil.QuoteSetIfNeeded(projectFilePaths));
            // filter build descriptors request, evaluate for specified projects only
            var syncProjectsRequest = new BuildDescriptorsRequest(buildDescriptorRequest.SolutionConfigurationAndPlatform,
                buildDescriptorRequest.UnloadedProjectsGuids,
                mark => mark.IsSolutionFolder() || projectFilePaths.Contains(mark.Location),
                null
            );
            var syncOneResult = await ExecuteBuildDescriptorRequestAsync(myLifetime, syncProjectsRequest, flags);
            return syncOneResult;
        }
        
        /// <summary>
        /// From cache, the sync runs at PostLoad with the overwrite flag so newer disk data
        /// replaces cached projects; otherwise it runs at Load without that flag.
        /// </summary>
        public Task<bool> ScheduleInitialProjectSync(bool isProjectModelLoadedFromCache)
        {
            return isProjectModelLoadedFromCache
                ? ScheduleProjectSync(myLoadTasksScheduler, SolutionLoadTaskKinds.PostLoad,
                    UpdateFlags.LoadDataFromDisk | UpdateFlags.AddProjectItemsOnDemand |
                    UpdateFlags.OverwriteReconciledProjectsIfDataFromDiskIsNewer | UpdateFlags.InHostSolutionLoadTask)
                : ScheduleProjectSync(myLoadTasksScheduler, SolutionLoadTaskKinds.Load,
                    UpdateFlags.LoadDataFromDisk | UpdateFlags.AddProjectItemsOnDemand |
                    UpdateFlags.InHostSolutionLoadTask);
        }
    }
}
