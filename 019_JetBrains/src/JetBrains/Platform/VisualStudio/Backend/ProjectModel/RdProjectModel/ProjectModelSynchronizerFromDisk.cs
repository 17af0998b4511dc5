/*
 * Keeps the backend project model in step with project files on disk. It turns a
 * BuildDescriptorsRequest into project descriptors and pushes them through the Visual Studio
 * interop, first during solution load and later on demand. A three-value state moves from
 * before-initial-sync to initial-sync to running. Requests that arrive before running, or while
 * any pause reason is held, are merged into a pending path set and replayed once the AfterDone
 * load task has run and the pause reasons are empty. Deferred SynchronizeProjectsAsync callers
 * wait on task completion sources, and IsIdle is recomputed from state, pauses, running syncs and
 * pending paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Tasks;
using JetBrains.ProjectModel.Update;
using JetBrains.Rd.Reflection;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.DataFlow;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel
{
  /// <summary>
  /// Synchronizes projects from disk with FrontToBackend interop implementation, Assumes that SolutionModel is already created
  /// </summary>
  [RdExt, SolutionInstanceComponent(Instantiation.DemandAnyThreadSafe)]
  internal class ProjectModelSynchronizerFromDisk : RdExtReflectionBindableBase, IProjectModelSynchronizerFromDiskFrontToBackInterop
  {
    private readonly Lifetime myLifetime;
    private readonly ILogger myLogger;
    private readonly ISolutionLoadTasksScheduler myLoadTasksScheduler;
    private readonly IProjectModelDescriptorBuilderFromDisk myDescriptorBuilder;
    private readonly IVisualStudioToBackendInterop myInterop;
    private readonly ProjectModelSynchronizerFromDiskSettings mySettings;

    /// <summary>
    /// Descriptor task started by the first real request or by ScheduleProjectSync, reused by
    /// ScheduleProjectSync so the initial build is requested once, and cleared when that sync
    /// finishes.
    /// </summary>
    [CanBeNull]
    private Task<BuildDescriptorResult> myInitialBuildDescriptorsTask;

    private enum State
    {
      /// Before initial build descriptors scheduled
      BEFORE_INITIAL_SYNC,

      /// Initial synchronization started. BuildDescriptorRequest values cached but not applied
      INITIAL_SYNC,

      /// After initial synchronization. BuildDescriptorRequest values applied immediately
      RUNNING,
    }

    /// <summary>
    /// Moves forward only; it is set to RUNNING solely by the AfterDone load task, and is read in
    /// several callbacks without a lock.
    /// </summary>
    private State myState = State.BEFORE_INITIAL_SYNC;

    /// <summary>
    /// Set when the request changes during INITIAL_SYNC, so the AfterDone task reruns the
    /// then-current request once.
    /// </summary>
    private bool myWasBuildDescriptorChangeWhileInitialSync;

    /// <summary>
    /// Held while a descriptor request runs; its first reason feeds CurrentlyRunningSync, and its
    /// emptiness feeds IsIdle and PauseSyncAsync.
    /// </summary>
    private readonly Reasons<string> mySyncRunningReasons;
    /// <summary>
    /// Defers SynchronizeProjectsAsync while non-empty; every running request also adds its reason
    /// here, so a sync arriving during another sync is queued as pending.
    /// </summary>
    private readonly Reasons<string> myPauseSyncReasons;
    /// <summary>
    /// Awaiters of deferred SynchronizeProjectsAsync calls, keyed by the path list object passed
    /// in, so key equality follows that list type's Equals; repeated calls with an equal key share
    /// one source. Guarded by locking the dictionary itself.
    /// </summary>
    private readonly Dictionary<IList<VirtualFileSystemPath>, TaskCompletionSource<bool>> mySyncProjectTaskCompletionSources = new Dictionary<IList<VirtualFileSystemPath>, TaskCompletionSource<bool>>();

    /// <summary>
    /// Null means nothing is pending, an empty set means reload all projects, and a non-empty set
    /// lists paths to resync. Once empty it stays empty until flushed.
    /// </summary>
    [CanBeNull]
    private JetHashSet<VirtualFileSystemPath> myPendingSyncProjectPaths;

    /// Reason of the first sync request that occurred during the pause
    private string myReasonToRunSyncWhenUnpaused;

    /// Lock for everything around 'myPendingSyncProjectPaths' 'myReasonToRunSyncWhenUnpaused'
    private readonly object myPendingSyncLock = new object();

    public ProjectModelSynchronizerFromDisk(Lifetime lifetime,
                                            RdShell rd,
                                            ILogger logger,
                                            ISolutionLoadTasksScheduler loadTasksScheduler,
                                            IProjectModelDescriptorBuilderFromDisk descriptorBuilder,
                                            IVisualStudioToBackendInterop interop,
                                            ProjectModelSynchronizerFromDiskSettings settings,
                                            IShellLocks locks)
    {
      // Runs before any subscription below reads or sets IsIdle or CurrentlyRunningSync.
      rd.InitBind(this, lifetime);

      myLifetime = lifetime;
      myLogger = logger;
      myLoadTasksScheduler = loadTasksScheduler;
      myDescriptorBuilder = descriptorBuilder;
      myInterop = interop;
      mySettings = settings;

      myPauseSyncReasons = new Reasons<string>(lifetime, "ProjectModelSynchronizerFromDisk::PauseSyncReasons", logger);
      mySyncRunningReasons = new Reasons<string>(lifetime, "ProjectModelSynchronizerFromDisk::SyncRunningReasons", logger);

      // Handle Cancelled
      lifetime.OnTermination(() =>
      {
        // Cancels every waiting SynchronizeProjectsAsync caller when the component lifetime ends;
        // sources are copied and cleared under the lock, then cancelled outside it.
        List<TaskCompletionSource<bool>> toCancel;
        lock (mySyncProjectTaskCompletionSources)
        {
          toCancel = mySyncProjectTaskCompletionSources.Values.ToList();
          mySyncProjectTaskCompletionSources.Clear();
        }

        foreach (var tcs in toCancel)
        {
          tcs.TrySetCanceled();
        }
      });

      // Handle "paused because sync in progress" and "sync finished while paused"
      mySyncRunningReasons.FirstReason.ForEachValue(lifetime, (valueLifetime, value) =>
      {
        // Ensure CurrentlyRunningSync under shell locks
        valueLifetime.TryExecute(() =>
        {
          // The property is set through shell locks and skipped if this value's lifetime ends
          // first; a null first reason means no sync is running and shows as an empty string.
          locks.ExecuteOrQueueEx(valueLifetime, "Set CurrentlyRunningSync", () =>
          {
            CurrentlyRunningSync.Value = value ?? "";
          });
        });

        // Copy task completion sources for paths which become pending after pause.
        List<KeyValuePair<IList<VirtualFileSystemPath>, TaskCompletionSource<bool>>> workingCopy;
        lock (mySyncProjectTaskCompletionSources)
        {
          // Snapshot taken so the pending-set lock is never held together with the dictionary
          // lock.
          workingCopy = mySyncProjectTaskCompletionSources.ToList();
        }

        var toComplete = new List<KeyValuePair<IList<VirtualFileSystemPath>, TaskCompletionSource<bool>>>();
        foreach (var kvp in workingCopy)
        {
          lock (myPendingSyncLock)
          {
            // A waiter completes when nothing is pending, or when the pending set is non-empty and
            // holds none of its paths. Example: pending {A} with waiters [A] and [B] completes
            // only [B]; an empty pending set (reload all) completes none.
            if (myPendingSyncProjectPaths == null || (!myPendingSyncProjectPaths.IsEmpty() && kvp.Key.All(path => !myPendingSyncProjectPaths.Contains(path))))
              toComplete.Add(kvp);
          }
        }

        // Pending sync scheduled
        foreach (var kvp in toComplete)
        {
          lock (mySyncProjectTaskCompletionSources)
          {
            mySyncProjectTaskCompletionSources.Remove(kvp.Key);
          }

          // Completed outside the lock; TrySetResult also tolerates a source already cancelled at
          // lifetime end.
          kvp.Value.TrySetResult(true);
          myLogger.Verbose("Paused SynchronizeProjectsAsync completed: {0}", kvp.Key.QuoteListIfNeeded());
        }
      });

      // Handle BuildDescriptorRequest changes
      var isAck = true;
      settings.BuildDescriptorRequest.ForEachValue(lifetime, (requestLifetime, request) =>
      {
        myLogger.Trace("New BuildDescriptorRequest is {0} while {1}. Is Ack={2}",
          request == null ? "null" : "not null", myState, isAck);

        // The first value is delivered on subscription and skipped; only later changes act.
        if (isAck)
        {
          myLogger.Trace("Ignore BuildDescriptorRequest value on subscription.");
          isAck = false;
          return; // Ignore ack message
        }

        if (request != null)
        {
          switch (myState)
          {
            case State.BEFORE_INITIAL_SYNC:
              // The first real request starts the initial descriptor build unless
              // ScheduleProjectSync already started it.
              if (myInitialBuildDescriptorsTask == null)
                myInitialBuildDescriptorsTask = TryScheduleInitialBuildDescriptors();
              myState = State.INITIAL_SYNC;
              break;
            case State.INITIAL_SYNC:
              myLogger.Trace("BuildDescriptorRequest changed but immediate build descriptors prohibited");
              // Not built now; only remembered so AfterDone replays the latest request.
              myWasBuildDescriptorChangeWhileInitialSync = true;
              break;
            case State.RUNNING:
              myLogger.Trace("BuildDescriptorRequest changed");
              // Build descriptors
              ExecuteBuildDescriptorRequestAsync(
                requestLifetime,
                "Build request",
                request,
                UpdateFlags.AfterLayout | UpdateFlags.StartBackgroundBulkUpdate).NoAwait();
              break;
            default:
              // Unreachable with the three declared states.
              throw new ArgumentOutOfRangeException();
          }
        }
        // else if value is 'null' then old lifetime is terminated. Need to wait new value here
      });

      // Wait for all projects being loaded and execute if there were changes in build descriptor request
      var task = new SolutionLoadTask(GetType(), "Run build descriptors after done if there was change",
        SolutionLoadTaskKinds.AfterDone, () =>
        {
          // Executed from shell queue on main shell thread
          myState = State.RUNNING;
          // The switch to RUNNING alone can make the component idle, so idle is re-evaluated.
          UpdateIsIdle();

          if (myWasBuildDescriptorChangeWhileInitialSync)
          {
            // Reads the current value, not one seen during initial sync, so only the latest
            // request is replayed.
            var requestValue = settings.BuildDescriptorRequest.Value;
            myLogger.Trace(
              "AfterDone: there was a change in build descriptor request. Request {0}",
              requestValue != null ? "exists" : "does not exist");
            if (requestValue != null)
            {
              ExecuteBuildDescriptorRequestAsync(
                lifetime,
                "There were changes since last sync",
                requestValue,
                UpdateFlags.AfterLayout | UpdateFlags.StartBackgroundBulkUpdate).NoAwait();
            }
          }

          // Runs each time pause reasons become empty, not once, so every unpause flushes what was
          // queued meanwhile. Swapping the fields to null under the lock makes later callers start
          // a fresh pending set.
          myPauseSyncReasons.AreEmpty.WhenTrue(lifetime, _ =>
          {
            string? reasonToRunSyncWhenUnpaused;
            JetHashSet<VirtualFileSystemPath>? paths;
            lock (myPendingSyncLock)
            {
              paths = myPendingSyncProjectPaths;
              myPendingSyncProjectPaths = null;
              reasonToRunSyncWhenUnpaused = myReasonToRunSyncWhenUnpaused;
              myReasonToRunSyncWhenUnpaused = null;
            }

            if (paths == null)
            {
              myLogger.Trace("Sync resumed. No sync request occurred during the pause.");
            }
            else
            {
              myLogger.Trace($"Sync resumed. '{reasonToRunSyncWhenUnpaused}' requested occurred during the pause. Resync {paths.Count} paths");
              // State is RUNNING and no pause is held, so this goes straight to a request; an
              // empty pending set arrives as an empty list and reloads all projects.
              SynchronizeProjectsAsync($"'{reasonToRunSyncWhenUnpaused}' request occurred during the pause", paths.ToList()).NoAwait();
              // The pending set was just cleared, so idle may now be true.
              UpdateIsIdle();
            }
          });
        });
      loadTasksScheduler.EnqueueTask(task);

      // Idle is re-evaluated whenever running syncs start or all finish.
      mySyncRunningReasons.AreEmpty.ForEachValue(lifetime, (_, _) => UpdateIsIdle());

      IsIdle.View(lifetime, (_, isIdle) => myLogger.Trace("IsIdle={0}", isIdle));
    }

    /// <summary>
    /// True only in RUNNING with no pause reason, no running sync and no pending paths.
    /// </summary>
    private bool EvaluateIsValid()
    {
      if (myState != State.RUNNING)
        return false;

      if (!myPauseSyncReasons.AreEmpty.Value)
        return false;

      if (!mySyncRunningReasons.AreEmpty.Value)
        return false;

      bool hasPendingSync;
      lock (myPendingSyncLock)
      {
        hasPendingSync = myPendingSyncProjectPaths != null;
      }

      return !hasPendingSync;
    }

    private void UpdateIsIdle()
    {
      // We serialize sets to make sure consequent evaluations are properly sequenced.
      lock (IsIdle) // NO LINT async invoked
      {
        // Evaluating and setting under one lock keeps results in order, so an older false cannot
        // overwrite a newer true.
        var value = EvaluateIsValid();
        IsIdle.Value = value;
      }
    }

    [CanBeNull]
    private Task<BuildDescriptorResult> TryScheduleInitialBuildDescriptors()
    {
      // Null here lets callers fall back to an empty result.
      var request = mySettings.BuildDescriptorRequest.Value;
      if (request == null)
      {
        myLogger.Verbose("TryScheduleInitialBuildDescriptors: No projects to load from disk");
        return null;
      }

      myLogger.Verbose("TryScheduleInitialBuildDescriptors started.");

      return myDescriptorBuilder.RequestBuildDescriptorsAsync(myLifetime, request);
    }

    private Task<bool> ScheduleProjectSync(ISolutionLoadTasksScheduler scheduler, SolutionLoadTaskKinds solutionLoadTaskKinds, UpdateFlags updateFlags)
    {
      myLogger.Verbose("ScheduleProjectSync at {0} started. UpdateFlags: {1}", solutionLoadTaskKinds, updateFlags);

      // Leaving BEFORE_INITIAL_SYNC makes later request changes deferred instead of starting a
      // second initial build.
      if (myState == State.BEFORE_INITIAL_SYNC)
      {
        myState = State.INITIAL_SYNC;
      }

      // Prefers the task already started by the request handler, else starts one; with no request
      // an empty result is applied so the load task still finishes.
      var descriptorsTask =
        myInitialBuildDescriptorsTask ??
        TryScheduleInitialBuildDescriptors() ??
        Task.FromResult(BuildDescriptorResult.Empty);

      var syncTaskCompletionSource = new TaskCompletionSource<bool>();

      // Schedule:
      var task = new SolutionLoadTask(GetType(), "Sync projects from disk", solutionLoadTaskKinds, () =>
      {
        Logger.CatchAsyncNoAwait(async () =>
        {
          myLogger.Verbose("Initial project sync at {0}. Update flags: {1}", solutionLoadTaskKinds, updateFlags);

          // Tasks of the next load kind wait on this barrier until the descriptors are applied; it
          // is released in finally.
          var barrier = scheduler.SetTasksBarrierOnNextKind(GetType(), solutionLoadTaskKinds,
            "Wait for project model load from disk");

          try
          {
            var descriptors = await descriptorsTask;
            await ApplyBuildDescriptorsAsync(myLifetime,
              $"Initial project sync at {solutionLoadTaskKinds}", updateFlags,
              descriptors);

            myLogger.Verbose("Initial project sync at {0} completed. Update flags: {1}", solutionLoadTaskKinds, updateFlags);
          }
          finally
          {
            barrier.Dispose(); // Finish barrier
            // Completes with true even if applying failed, so the returned task means the step
            // ended, not that it succeeded; the initial task is then cleared.
            syncTaskCompletionSource.SetResult(true);
            myInitialBuildDescriptorsTask = null;
          }
        }); // End of ShellTaskScheduler solution task handler
      }); // End of task

      scheduler.EnqueueTask(task);

      return syncTaskCompletionSource.Task;
    }

    /// Launch calculation of build descriptors, Check invariants using source of truth in ProjectModelSynchronizerFromDiskSettings.BuildDescriptorRequest
    private async Task<bool> ExecuteBuildDescriptorRequestAsync(Lifetime requestLifetime, string reason,
      [NotNull] BuildDescriptorsRequest request, UpdateFlags updateFlags)
    {
      // Child of the component lifetime that carries the reasons below only while this request
      // runs; terminated in finally, so both reason sets shrink on success, cancellation or error.
      var requestLifetimeDefinition = Lifetime.Define(myLifetime, "SynchronizeProjectsAsync" + reason);

      try
      {
        mySyncRunningReasons.AddReason(requestLifetimeDefinition.Lifetime, reason);
        // Also counted as a pause, so SynchronizeProjectsAsync calls made meanwhile are queued as
        // pending.
        myPauseSyncReasons.AddReason(requestLifetimeDefinition.Lifetime, reason);

        myLogger.Verbose("ExecuteBuildDescriptorRequestAsync for {0} started. UpdateFlags: {1}", reason, updateFlags);

        // Building is cancelled by the caller's lifetime, not by the lifetime that tracks the
        // reasons.
        var descriptors = await myDescriptorBuilder.RequestBuildDescriptorsAsync(requestLifetime, request);
        return await ApplyBuildDescriptorsAsync(requestLifetime, reason, updateFlags, descriptors);
      }
      catch (OperationCanceledException)
      {
        myLogger.Verbose("Sync projects from disk canceled");
        // Cancellation and other failures both give false; only non-cancellation errors are
        // logged.
        return false;
      }
      catch (Exception e)
      {
        Logger.LogException(e);
        return false;
      }
      finally
      {
        requestLifetimeDefinition.Terminate();
      }
    }

    private async Task<bool> ApplyBuildDescriptorsAsync(Lifetime requestLifetime, string reason, UpdateFlags updateFlags, BuildDescriptorResult descriptors)
    {
      try
      {
        myLogger.Verbose("ApplyBuildDescriptorsAsync {0}. {1}. Errors: '{2}'. UpdateFlags: {3}",
          reason,
          descriptors.ProjectDescriptors.Select(pair => pair.First.Name).QuoteListIfNeeded(),
          descriptors.Errors,
          updateFlags);

        // Replaced on every apply, so an earlier sync's errors do not stay; a failing setter is
        // logged and ignored.
        Logger.Catch(() => RecentSyncErrors.Value = descriptors.Errors);

        // Update to create opened projects
        var nDescriptors = descriptors.ProjectDescriptors.Count;
        var iDescriptor = 0;
        foreach (var (projectDescriptor, _) in descriptors.ProjectDescriptors)
        {
          ++iDescriptor;
          // Checked before and after each await so a terminated request stops between projects;
          // the exception becomes false in the catch below.
          if (requestLifetime.IsNotAlive)
            throw new OperationCanceledException(requestLifetime);

          myLogger.Verbose("{0}/ {1} Updating project {2}", iDescriptor, nDescriptors, projectDescriptor.Name);

          // Projects are updated one at a time, in descriptor order.
          var projectSearchDescriptor = await myInterop.UpdateOrCreateProjectAsync(projectDescriptor, updateFlags).ConfigureAwait(false);
          myLogger.Verbose("{0}/ {1} Project {2} updated", iDescriptor, nDescriptors, projectDescriptor.Name);

          if (requestLifetime.IsNotAlive)
            throw new OperationCanceledException(requestLifetime);

          // FireAndForget - No need to wait here for reference calculation
          ProjectsUpdatedFromDisk.Fire(new[] { projectSearchDescriptor });
        }

        var fromDisk = descriptors.ProjectDescriptors
            .Select(pair =>
            {
              var projectSearchDescriptor = pair.First.ToProjectSearchDescriptor();
              // A descriptor without a second element contributes an empty reference list.
              var references = pair.Second?.ProjectReferences ?? EmptyList<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>.Instance;
              return Pair.Of(projectSearchDescriptor, references);
            })
            .ToList();

        // References are updated only after every project in the batch has been created or
        // updated.
        if (fromDisk.Count == 0)
        {
          myLogger.Trace("No projects to update references");
        }
        else
        {
          // Update project references
          myLogger.Trace("Updating references of {0} projects for {1}", fromDisk.Count, reason);
          // Statistics are collected only when the incoming flags include
          // CollectPendingReferencesResolvingStatistics.
          await myInterop.UpdateProjectReferencesAsync(fromDisk, updateFlags.HasFlag(UpdateFlags.CollectPendingReferencesResolvingStatistics)).ConfigureAwait(false);
        }

        myLogger.Verbose("ApplyBuildDescriptorsAsync {0} completed", reason);
        return true;
      }
      catch (Exception e)
      {
        // Cancellation returns false without logging the exception.
        if (e.IsOperationCanceled())
        {
          myLogger.Verbose("ApplyBuildDescriptorsAsync {0} canceled", reason);
          return false;
        }

        Logger.LogException(e);
        myLogger.Verbose("ApplyBuildDescriptorsAsync {0} completed with exception", reason);
        return false;
      }
    }

    /// <summary>
    /// False while build descriptors do something in background. Changed on SHELL thread
    /// </summary>
    public IViewableProperty<bool> IsIdle { get; }

    /// <summary>
    /// Reason for currently running sync, if any. Changed on SHELL thread
    /// </summary>
    public IViewableProperty<string> CurrentlyRunningSync { get; }

    /// <summary>
    /// Stringified presentation of the errors that happened during the initial synchronization process, if any.
    /// Null if the last sync was successful.
    /// </summary>
    public IViewableProperty<string?> RecentSyncErrors { get; }

    /// <summary>
    /// Projects updated from the disk in the initial synchronization process or as a response to environment file changes.
    /// <see cref="SynchronizeProjectsAsync"/> request will not be completed until the handlers executed.
    /// </summary>
    public JetBrains.Collections.Viewable.ISignal<IReadOnlyList<IProjectSearchDescriptor>> ProjectsUpdatedFromDisk { get; }

    public Task<bool> PauseSyncAsync(Lifetime lifetime, string reason)
    {
      myLogger.Trace($"Sync paused because of {reason}");
      // The pause lasts as long as the caller's lifetime.
      myPauseSyncReasons.AddReason(lifetime, reason);

      var isPausedTaskCompletionSource = new TaskCompletionSource<bool>();
      // The task becomes true once no sync runs, or false if the lifetime ends first; TrySetResult
      // keeps whichever comes first.
      mySyncRunningReasons.AreEmpty.WhenTrueOnce(lifetime, () =>
      {
        myLogger.Trace($"Currently running syncs completed in pause request of {reason}");
        isPausedTaskCompletionSource.TrySetResult(true);
      });
      lifetime.OnTermination(() => isPausedTaskCompletionSource.TrySetResult(false));

      return isPausedTaskCompletionSource.Task;
    }

    public async Task<bool> SynchronizeProjectsAsync(string reason, IList<VirtualFileSystemPath> projectFilePaths)
    {
      myLogger.Trace("SynchronizeProjectsAsync: {0}, paths={1}", reason, projectFilePaths.QuoteSetIfNeeded());

      // Without a request there is nothing to build, so the call gives false.
      var settingsRequestValue = mySettings.BuildDescriptorRequest.Value;
      if (settingsRequestValue == null)
      {
        myLogger.Trace("No current request. Ignoring.");
        return false;
      }

      var currentState = myState;
      if (currentState == State.BEFORE_INITIAL_SYNC)
      {
        myLogger.Trace("We are still at BEFORE_INITIAL_SYNC state. Ignoring");
        return false;
      }

      // Paused, or still in INITIAL_SYNC: paths are merged into the pending set and the caller
      // waits until the running-sync handler or lifetime end completes its source.
      if (!myPauseSyncReasons.AreEmpty.Value || currentState != State.RUNNING)
      {
        myLogger.Trace($"Sync is paused or state is not running yet, adding {projectFilePaths.Count} pending paths");

        // Add paths to pending
        lock (myPendingSyncLock)
        {
          // Only the first reason is kept for the replay message.
          if (myReasonToRunSyncWhenUnpaused == null)
            myReasonToRunSyncWhenUnpaused = reason;

          // Example: null plus [A] gives {A}; then [B] gives {A,B}; then [] gives the empty set
          // (reload all); then [C] leaves it empty.
          if (myPendingSyncProjectPaths == null) // If previous state was null then assign new state
            myPendingSyncProjectPaths = new JetHashSet<VirtualFileSystemPath>(projectFilePaths);
          else if (!myPendingSyncProjectPaths.IsEmpty()) // If previous state is not null then add to the set if set is non-empty
          {
            // Empty project path means that sync request on reload of all project models
            if (projectFilePaths.IsEmpty())
              myPendingSyncProjectPaths = JetHashSet<VirtualFileSystemPath>.Empty;
            else
              myPendingSyncProjectPaths.AddRange(projectFilePaths);
          }
        }

        TaskCompletionSource<bool> syncProjectTaskCompletionSource;

        lock (mySyncProjectTaskCompletionSources)
        {
          // A call with an equal key reuses the existing source, so both callers get the same
          // result.
          if (!mySyncProjectTaskCompletionSources.TryGetValue(projectFilePaths, out syncProjectTaskCompletionSource))
          {
            syncProjectTaskCompletionSource = new TaskCompletionSource<bool>();
            mySyncProjectTaskCompletionSources.Add(projectFilePaths, syncProjectTaskCompletionSource);
          }
        }

        // Add pause when long-running refresh is happening
        Lifetime.Using(lifetime => PauseSyncAsync(lifetime, "Pulse pending").NoAwait());
        // The pulse above holds a pause only while Lifetime.Using runs, so pause reasons can turn
        // non-empty and back to empty, re-triggering AreEmpty subscribers that flush pending
        // paths. This await gives true when completed, or throws when cancelled at lifetime end.
        return await syncProjectTaskCompletionSource.Task;
      }

      // Reached only when RUNNING and unpaused.
      var updateFlags = UpdateFlags.AfterLayout | UpdateFlags.StartBackgroundBulkUpdate;

      // Empty project path means that sync request on reload of all project models
      if (projectFilePaths.IsEmpty())
      {
        // The unmodified settings request rebuilds every project.
        myLogger.Trace("Reload all projects");
        return await ExecuteBuildDescriptorRequestAsync(
          myLifetime,
          reason,
          settingsRequestValue,
          updateFlags);
      }

      myLogger.Trace($"Reload projects: {projectFilePaths.QuoteSetIfNeeded()}");
      // The narrowed copy keeps configuration and unloaded project GUIDs but selects only solution
      // folders and the listed project files.
      var modifiedSettingsRequest = new BuildDescriptorsRequest(settingsRequestValue.SolutionConfigurationAndPlatform,
        settingsRequestValue.UnloadedProjectsGuids, mark => mark.IsSolutionFolder || projectFilePaths.Contains(mark.Location));
      return await ExecuteBuildDescriptorRequestAsync(myLifetime, reason,
        modifiedSettingsRequest, updateFlags);
    }

    public Task<bool> ScheduleInitialProjectSync(bool isProjectModelLoadedFromCache)
    {
      // A cached model syncs after it is loaded, with a background bulk update; a model loaded
      // from disk syncs after the interop reports it ready, with AfterLayout only.
      if (isProjectModelLoadedFromCache)
      {
        return ScheduleProjectSync(
          myLoadTasksScheduler,
          SolutionLoadTaskKinds.AfterProjectModelLoadedFromCache,
          UpdateFlags.AfterLayout | UpdateFlags.StartBackgroundBulkUpdate);
      }

      // Solution is loaded from disk
      return ScheduleProjectSync(
        myLoadTasksScheduler,
        SolutionLoadTaskKinds.AfterInteropIsProjectModelReadyAndOpen,
        UpdateFlags.AfterLayout);
    }
  }
}
