/*
 * Runs a unit test launch under coverage on a remote coverage server instead of in a local
 * process. The constructor starts a preparation chain that gets the server facade, binds the
 * solution coverage workspace to a remote workspace and creates a remote launch controller. If
 * that chain fails or is canceled, the whole launch is aborted. StartProcess continues from the
 * same chain: it uploads the run's files, records how local and remote file names map to each
 * other, and asks the server to cover the task runner. It returns a process object that only
 * follows that remote work. SubstituteRemoteTaskPath translates task paths through those maps, and
 * BeforeLaunchFinished asks the server to post-process results once preparation has succeeded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.DataFlow;
using JetBrains.dotCover.Core.Filtering.Model.Interface;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Ide.Core.EvaluationTracker.Model.Interface;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage;
using JetBrains.dotCover.Shared.LightContainer;
using JetBrains.dotCover.Shared.Logging;
using JetBrains.dotCover.UnitTesting.ClientController.New;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.ServerFacade;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.Workspace;
using JetBrains.dotCover.Workspace;
using JetBrains.dotCover.Workspace.Contract;
using JetBrains.dotCover.Workspace.Contract.Filtering;
using JetBrains.dotCover.Workspace.ContainersFactory;
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Launch;
using JetBrains.Util;
using JetBrains.Util.Threading;


namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.HostProvider
{
  internal class RemoteCoverageTaskRunnerHostController : TaskRunnerHostControllerBase
  {
    private readonly ISolutionCoverageWorkspaceController mySolutionCoverageWorkspaceController;
    private readonly IRemoteCoverageServerAccessManager myRemoteCoverageServerAccessManager;
    private readonly IRemoteCoverageServerDeploymentManager myRemoteCoverageServerDeploymentManager;
    private readonly IRemoteTaskRunnerPacketsPreprocessor myRemoteTaskRunnerPacketsPreprocessor;
    private readonly IRemoteFileStoragesManager myRemoteFileStoragesManager;
    private readonly ILightContainer myShellContainer;
    private readonly IWorkspaceContainersFactory myContainersFactory;
    private readonly IWorkspacesRegistry myWorkspacesRegistry;
    private readonly IEnumerable<IServiceDescriptor> myServiceDescriptors;
    private readonly IRemoteWorkspaceLifetimeDefinitionProvider myRemoteWorkspaceLifetimeDefinitionProvider;

    private readonly IContextBoundSettingsStore mySettingsStore;
    private readonly IThreading myThreading;
    /// <summary>
    /// Filters are read once, at construction, and passed to the remote launch controller when it
    /// is created; later filter changes do not reach this launch.
    /// </summary>
    private readonly CoverageFilterSet myCoverageFilters;
    private readonly AttributeFilterSet myAttributeFilters;

    /// <summary>
    /// Guards both name maps. They are written together in UploadRunFilesToRemoteServer and read in
    /// SubstituteRemoteTaskPath, which can run on other threads.
    /// </summary>
    private readonly object myRemoteFileNamesMapAccess = new object();
    /// <summary>
    /// Keyed by the local file's FullPath; the value is the file name returned by the server.
    /// </summary>
    private readonly IDictionary<string, string> myLocalToRemoteFileNamesMap = new Dictionary<string, string>();
    /// <summary>
    /// Keyed by the parsed FullPath of the server's file name; the value is the local FullPath, so
    /// each uploaded file has an entry in both directions.
    /// </summary>
    private readonly IDictionary<string, string> myRemoteToLocalFileNamesMap = new Dictionary<string, string>();

    private readonly INotificationsSink mySessionNotificationsSink;
    /// <summary>
    /// Holds 0 until Abort sets it to 1 with Interlocked.Exchange; the upload loop checks it before
    /// each file.
    /// </summary>
    private int myAbortRequestedFlag;
    /// <summary>
    /// StartProcess and BeforeLaunchFinished both continue from this task. When it ran to
    /// completion, the facade field below has been set.
    /// </summary>
    private readonly Task myPrepareCoverageSessionTask;
    /// <summary>
    /// Assigned only through the out parameter in the first preparation step, so it is null until
    /// that step succeeds.
    /// </summary>
    private IRemoteCoverageServerFacade myRemoteCoverageServerFacade;

    public RemoteCoverageTaskRunnerHostController(
      ILogger logger,
      IUnitTestLaunch launch,
      string hostId,
      ISolutionCoverageWorkspaceController solutionCoverageWorkspaceController,
      IUnitTestSessionNotificationSinksRegistry notificationSinksRegistry,
      IRemoteCoverageServerAccessManager remoteCoverageServerAccessManager,
      IRemoteCoverageServerDeploymentManager remoteCoverageServerDeploymentManager,
      IRemoteTaskRunnerPacketsPreprocessor remoteTaskRunnerPacketsPreprocessor,
      IRemoteFileStoragesManager remoteFileStoragesManager,
      ILightContainer shellContainer,
      IWorkspaceContainersFactory containersFactory,
      IWorkspacesRegistry workspacesRegistry,
      IEnumerable<IServiceDescriptor> serviceDescriptors,
      IRemoteWorkspaceLifetimeDefinitionProvider remoteWorkspaceLifetimeDefinitionProvider,
      IFiltersProvider filtersProvider,
      IContextBoundSettingsStore settingsStore,
      IEvaluationTrackerFacade evaluationTrackerFacade,
      IThreading threading)
      : base(logger, launch)
    {
      HostId = hostId;

      mySolutionCoverageWorkspaceController = solutionCoverageWorkspaceController;
      myRemoteCoverageServerAccessManager = remoteCoverageServerAccessManager;
      myRemoteCoverageServerDeploymentManager = remoteCoverageServerDeploymentManager;
      myRemoteTaskRunnerPacketsPreprocessor = remoteTaskRunnerPacketsPreprocessor;
      myRemoteFileStoragesManager = remoteFileStoragesManager;
      myShellContainer = shellContainer;
      myContainersFactory = containersFactory;
      myWorkspacesRegistry = workspacesRegistry;
      myServiceDescriptors = serviceDescriptors;
      myRemoteWorkspaceLifetimeDefinitionProvider = remoteWorkspaceLifetimeDefinitionProvider;
      mySettingsStore = settingsStore;
      myThreading = threading;

      myCoverageFilters = filtersProvider.GetCoverageFilters();
      myAttributeFilters = filtersProvider.GetAttributeFilters();

      // Errors and warnings from earlier runs of the session are cleared. The progress
      // notification is tied to the launch lifetime, so it goes away when the launch ends.
      mySessionNotificationsSink = notificationSinksRegistry.GetOrCreateNotificationsSink(launch.Session);
      mySessionNotificationsSink.ClearErrorsAndWarnings();
      mySessionNotificationsSink.AddOperationNotification(
        "Remote coverage analysis is in progress", launch.Lifetime);

      // Preparation starts right away, before any process is requested. Its lifetime ends on the
      // main thread, matching the main-thread steps that check it.
      myPrepareCoverageSessionTask = PrepareCoverageSessionAsync(
        new SynchronizedLifetime(launch.Lifetime, SynchronizedLifetime.TerminationThreadAffinity.MainThread));
      // A faulted or canceled preparation aborts the launch. CancellationToken.None keeps this
      // continuation from being canceled itself, and it runs on the threading scheduler.
      myPrepareCoverageSessionTask.ContinueWith(
        t => ForceAbortLaunch(), CancellationToken.None, TaskContinuationOptions.NotOnRanToCompletion,
        myThreading.Tasks.Scheduler);
      // Logs the fault separately from the abort above; this one runs only when preparation
      // faulted.
      myPrepareCoverageSessionTask.ContinueWith(t => Logger.LogAggregatedException(t.Exception),
        TaskContinuationOptions.OnlyOnFaulted);

      // The intersection ends when either the session or the launch ends. The action then checks
      // which one ended, so a launch that simply finishes does not trigger an abort.
      var consolidatedLifetime = DataFlow.Lifetimes.CreateIntersection2(launch.Session.Lifetime, launch.Lifetime).Lifetime;
      consolidatedLifetime.AddAction(() =>
      {
        if (launch.Session.Lifetime.IsTerminated)
        {
          // Session was canceled by user, abort the launch
          ForceAbortLaunch();
        }
      });

      // Records that the remote coverage feature was used for this launch.
      evaluationTrackerFacade.FireEntityUsedSignal();
    }
    #region TaskRunnerHostControllerBase overrides

    public override string HostId { get; }

    public override TaskRunnerClientControllerInfo ClientControllerInfo
    {
      // Tells the framework which client-side controller type drives the task runner for this
      // host.
      get { return new TaskRunnerClientControllerInfo(typeof(CoverageTaskRunnerClientControllerNew)); }
    }


    /// <summary>
    /// Chains three steps (connect, bind workspace, create remote launch controller). Each step
    /// checks the result of the one before it and rethrows its exception, so the returned task ends
    /// faulted or canceled if any step does.
    /// </summary>
    private Task PrepareCoverageSessionAsync(SynchronizedLifetime synchronizedLaunchLifetime)
    {
      Launch.Output.Info(FormatLaunchOutputMessage("Connecting with remote coverage server"));

      // Runs guarded on the main thread. ExecuteIfNotTerminated returns false if the lifetime has
      // already ended, and the step then throws OperationCanceledException instead of touching the
      // server.
      var getRemoteServerFacadeTask = myThreading.Tasks.StartNew(
        synchronizedLaunchLifetime, Scheduling.MainGuarded, () =>
        {
          if (!synchronizedLaunchLifetime.ExecuteIfNotTerminated(() =>
          {
            if (!myRemoteCoverageServerAccessManager.IsServerAvailable)
              throw new ApplicationException("Remote Coverage Server is not available");
            if (!myRemoteCoverageServerAccessManager.TryGetServerFacade(synchronizedLaunchLifetime,
              out myRemoteCoverageServerFacade))
              throw new ApplicationException("Can't get remote coverage server facade");
          }))
          {
            throw new OperationCanceledException();
          }
        });

      var createWorkspaceTask =
        getRemoteServerFacadeTask.ContinueWith(task =>
        {
          LogTaskResult("Connecting with remote coverage server", getRemoteServerFacadeTask);

          if (task.Exception != null) throw task.Exception;

          Launch.Output.Info(FormatLaunchOutputMessage("Initializing remote storage"));

          var workspaceFactory = new RemoteWorkspaceFactory(myShellContainer, myContainersFactory,
            myWorkspacesRegistry, myServiceDescriptors, myRemoteCoverageServerFacade,
            myRemoteWorkspaceLifetimeDefinitionProvider, myThreading);

          // BindToWorkspaceAsync returns a task, so Unwrap makes createWorkspaceTask finish when
          // binding finishes, not when this lambda returns.
          return mySolutionCoverageWorkspaceController.BindToWorkspaceAsync(workspaceFactory);
        }, myThreading.Tasks.GuardedMainThreadScheduler).Unwrap();

      // Runs as LongRunning on the threading scheduler, off the guarded main-thread scheduler the
      // previous step used.
      var createRemoteLauncherTask = createWorkspaceTask.ContinueWith(task =>
      {
        LogTaskResult("Initializing remote storage", task);
        if (task.Exception != null) throw task.Exception;

        WorkspaceId workspaceId = null;
        // If the controller holds no IRemoteWorkspace, there is no workspace id to send, so the
        // chain ends with cancellation.
        if (!mySolutionCoverageWorkspaceController.TryExecuteWithWorkspace<IRemoteWorkspace>(
          (workspace, workspaceLifetime) =>
          {
            workspaceId = workspace.GetComponent<WorkspaceId>();
          }))
        {
          throw new OperationCanceledException();
        }

        if (!myRemoteCoverageServerFacade.SynchronizedLifetime.ExecuteIfNotTerminated(() =>
          {
            // The remote controller is keyed by session id and launch id. Later calls to
            // CoverTaskRunner, BeforeLaunchFinished and AbortRun refer to it by Launch.Id.
            myRemoteCoverageServerFacade.CreateUnitTestLaunchController(Launch.Session.Id, Launch.Id, workspaceId,
              myCoverageFilters, myAttributeFilters);
          }))
        {
          throw new OperationCanceledException();
        }
      }, CancellationToken.None, TaskContinuationOptions.LongRunning, myThreading.Tasks.Scheduler);

      // Only logs; the method returns createRemoteLauncherTask itself, so callers see its real
      // outcome.
      createRemoteLauncherTask.ContinueWith(
        t => LogTaskResult("Initializing remote launch controller", t));

      return createRemoteLauncherTask;
    }

    /// <summary>
    /// Returns at once. The upload and the remote run are chained behind preparation, and the
    /// returned process object completes when they do.
    /// </summary>
    public override IPreparedProcess StartProcess(ProcessStartInfo startInfo, IUnitTestRun run, ILogger logger)
    {
      Launch.Output.Info(FormatLaunchOutputMessage("Uploading files to remote coverage server"));

      // Only the file name of the executable is kept; it is sent to the server as the process
      // name, and nothing is started locally.
      var processName = FileSystemPath.Parse(startInfo.FileName, FileSystemPathInternStrategy.None).Name;

      // Runs only when preparation ran to completion. If preparation faulted or was canceled, this
      // continuation is canceled, and the OnlyOnRanToCompletion continuation below is canceled in
      // turn.
      var uploadFilesTask = myPrepareCoverageSessionTask.ContinueWith(task =>
      {
        // The notification is disposed once the upload ends, whether it ended normally or by
        // exception.
        using (mySessionNotificationsSink.AddOperationNotification(
          "Uploading files to remote coverage server"))
        {
          UploadRunFilesToRemoteServer(run);
        }
      }, CancellationToken.None, TaskContinuationOptions.LongRunning | TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.NotOnCanceled, myThreading.Tasks.Scheduler);

      var executeCoverageTask = uploadFilesTask.ContinueWith(uploadTask =>
      {
        LogTaskResult("Uploading files", uploadTask);

        if (!myRemoteCoverageServerFacade.SynchronizedLifetime.ExecuteIfNotTerminated(() =>
        {
          // The run is registered with the packet preprocessor before remote coverage starts. It
          // is unregistered after the remote task ends, whatever its outcome.
          myRemoteTaskRunnerPacketsPreprocessor.RegisterRun(run, this);

          Launch.Output.Info(FormatLaunchOutputMessage("Covering tests remotely"));

          var remoteExecuteCoverageTask = myRemoteCoverageServerFacade.CoverTaskRunner(Launch.Id, run.Id,
            processName);
          // AttachedToParent makes executeCoverageTask wait for this continuation, so the remote
          // task's exception, rethrown here, reaches executeCoverageTask.
          remoteExecuteCoverageTask.ContinueWith(remoteTask =>
          {
            LogTaskResult("Covering tests", remoteTask);

            myRemoteTaskRunnerPacketsPreprocessor.UnregisterRun(run);

            if (remoteTask.Exception != null) throw remoteTask.Exception;
          }, TaskContinuationOptions.AttachedToParent);
        }))
        {
          throw new OperationCanceledException();
        }
      }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, myThreading.Tasks.Scheduler);

      // Logging only; the fault still shows through executeCoverageTask, which the returned
      // process object waits on.
      executeCoverageTask.ContinueWith(task => Logger.LogAggregatedException(task.Exception),
        TaskContinuationOptions.OnlyOnFaulted);

      // Passes the facade value the field holds at this call, which can still be null while
      // preparation is running.
      return new RemotePreparedProcess(myThreading, myRemoteCoverageServerFacade, run, processName,
        executeCoverageTask, logger);
    }

    /// <summary>
    /// Each deployment entry pairs the local file (Item1) with its path inside the storage (Item2).
    /// The remote storage is chosen by the local file's directory.
    /// </summary>
    private void UploadRunFilesToRemoteServer(IUnitTestRun run)
    {
      var filesToDeploy = myRemoteCoverageServerDeploymentManager.GetFilesToDeploy(run);
      foreach (var fileToDeploy in filesToDeploy)
      {
        // Checked once per file, so an abort during an upload takes effect before the next file
        // starts.
        if (myAbortRequestedFlag > 0)
          throw new OperationCanceledException();

        var remoteStorageId =
          myRemoteFileStoragesManager.GetRemoteFileStorageIdForLocalDirectory(
            fileToDeploy.Item1.Directory);

        var fileName = fileToDeploy.Item1.FullPath;
        var fileModificationTime = fileToDeploy.Item1.FileModificationTimeUtc;
        var fileNameInStorage = fileToDeploy.Item2.FullPath;
        if (!myRemoteCoverageServerFacade.SynchronizedLifetime.ExecuteIfNotTerminated(() =>
        {
          Launch.Output.Trace(FormatLaunchOutputMessage(string.Format(
            "Uploading file: from {0} to [{1}]/{2}", fileName, remoteStorageId, fileNameInStorage)));

          string remoteFileName;
          // A single failed upload ends the whole loop with ApplicationException, which faults the
          // upload task and cancels the remote coverage step.
          if (!myRemoteCoverageServerFacade.TryUploadFileToStorage(remoteStorageId,
            fileName, fileModificationTime, fileNameInStorage, out remoteFileName))
          {
            throw new ApplicationException("Failed to upload files to remote server.");
          }

          // The reverse-map key is built from the parsed path, because SubstituteRemoteTaskPath
          // looks it up by a parsed FullPath. For example, a returned name that Parse normalizes
          // still matches on lookup.
          var remoteFilePath = FileSystemPath.Parse(remoteFileName, FileSystemPathInternStrategy.None);

          lock (myRemoteFileNamesMapAccess)
          {
            myLocalToRemoteFileNamesMap[fileName] = remoteFileName;
            myRemoteToLocalFileNamesMap[remoteFilePath.FullPath] = fileName;
          }
        }))
        {
          throw new OperationCanceledException();
        }
      }
    }

    protected override Task BeforeMetroTestsStarted(IUnitTestRun run, IMsTestMetroStrategy metroStrategy)
    {
      // MsTest Metro runs are not supported here: the caller gets a task that has already faulted
      // with NotSupportedException.
      TaskCompletionSource<Missing> taskCompletionSource = new TaskCompletionSource<Missing>();
      taskCompletionSource.SetException(new NotSupportedException());
      return taskCompletionSource.Task;
    }

    public override void Cancel(IUnitTestRun run)
    {
      // Cancel does exactly what Abort does; there is no gentler path for remote runs.
      Abort(run);
    }

    public override void Abort(IUnitTestRun run)
    {
      base.Abort(run);

      // Exchange returns the previous value, so only the first abort adds the warning; repeated
      // Cancel or Abort calls do not add duplicates.
      if (Interlocked.Exchange(ref myAbortRequestedFlag, 1) == 0)
      {
        mySessionNotificationsSink.AddWarningNotification("Coverage analysis was aborted");
      }
    }

    public override Task BeforeLaunchFinished()
    {
      Launch.Output.Info(FormatLaunchOutputMessage("Post-processing coverage results"));

      // Runs whatever preparation's outcome. A failed preparation is rethrown, and an ended facade
      // lifetime leaves the task null, which turns into cancellation.
      var sessionResultsReadyTask = myPrepareCoverageSessionTask.ContinueWith(prepareSessionTask =>
      {
        if (prepareSessionTask.Exception != null) throw prepareSessionTask.Exception;

        Task remoteBeforeLaunchFinishedTask = null;
        myRemoteCoverageServerFacade.SynchronizedLifetime.ExecuteIfNotTerminated(() =>
        {
          remoteBeforeLaunchFinishedTask = myRemoteCoverageServerFacade.BeforeLaunchFinished(Launch.Id);
        });
        if (remoteBeforeLaunchFinishedTask == null) throw new OperationCanceledException();

        return remoteBeforeLaunchFinishedTask;
      }, myThreading.Tasks.Scheduler).Unwrap();

      // Failures other than cancellation become a session error notification. The continuation
      // does not rethrow, so the returned task completes normally even when post-processing
      // failed.
      return sessionResultsReadyTask.ContinueWith(
        task =>
        {
          LogTaskResult("Post-processing coverage results", task);

          if (task.Exception != null)
          {
            var exception = task.Exception.GetBaseException();
            if (!(exception is OperationCanceledException))
            {
              mySessionNotificationsSink.AddErrorNotification(
                string.Format("Failed to process coverage results. {0}", exception.Message));
            }
          }
        }, myThreading.Tasks.Scheduler);
    }

    public override void CustomizeConfiguration(IUnitTestRun run, TaskExecutorConfiguration configuration)
    {
      // Files run on the server from their uploaded copies. Tests run one at a time, with events
      // delivered synchronously.
      configuration.ShadowCopy = false;
      configuration.AssemblyFolder = null;
      configuration.SynchronousEvents = true;
      configuration.NumberOfParallelTests = 1;
    }

    /// <summary>
    /// isRecievedTask picks the direction: tasks going out map local to remote, tasks coming back
    /// map remote to local. A path with no map entry is returned unchanged as oldPath.
    /// </summary>
    public override string SubstituteRemoteTaskPath(IUnitTestRun run, string oldPath, bool isRecievedTask)
    {
      var result = FileSystemPath.Parse(oldPath, FileSystemPathInternStrategy.None);
      // The custom start directory applies only to outgoing tasks. For example, with the setting
      // on and directory D:\run, oldPath C:\a\Test.dll is looked up as D:\run\Test.dll.
      if (!isRecievedTask && mySettingsStore.GetValue((UnitTestingSettings uts) => uts.UseCustomStartDirectory))
      {
        var customStartDir =
          FileSystemPath.TryParse(mySettingsStore.GetValue((UnitTestingSettings uts) => uts.CustomStartDirectory));
        // An empty or unparsable setting leaves the path unchanged.
        if (!customStartDir.IsEmpty)
          result = customStartDir.CombineWithShortName(result.Name);
      }

      lock (myRemoteFileNamesMapAccess)
      {
        string temp;
        return isRecievedTask
          ? myRemoteToLocalFileNamesMap.TryGetValue(result.FullPath, out temp) ? temp : oldPath
          : myLocalToRemoteFileNamesMap.TryGetValue(result.FullPath, out temp) ? temp : oldPath;
      }
    }

    #endregion

    /// <summary>
    /// Writes one line to the launch output for a task's outcome. Canceled tasks and faults whose
    /// base exception is OperationCanceledException are both reported as canceled, and other faults
    /// are logged and reported as failed with their message.
    /// </summary>
    private void LogTaskResult(string taskName, Task task)
    {
      if (task.IsCanceled)
      {
        Launch.Output.Info(FormatLaunchOutputMessage(string.Format("{0} canceled", taskName)));
      }
      else if (!task.IsFaulted)
      {
        Launch.Output.Info(FormatLaunchOutputMessage(string.Format("{0} done", taskName)));
      }
      else if (task.Exception != null)
      {
        Logger.LogAggregatedException(task.Exception, true);

        var exception = task.Exception.GetBaseException();
        if (exception is OperationCanceledException)
        {
          Launch.Output.Info(FormatLaunchOutputMessage(string.Format("{0} canceled", taskName)));
        }
        else
        {
          Launch.Output.Error(
            FormatLaunchOutputMessage(string.Format("{0} failed: {1}", taskName, exception.Message)));
        }
      }
      else
      {
        Launch.Output.Error(FormatLaunchOutputMessage(string.Format("{0} failed", taskName)));
      }
    }


    /// <summary>
    /// Prefixes launch output lines so remote coverage messages can be told apart from the rest of
    /// the launch output.
    /// </summary>
    protected string FormatLaunchOutputMessage(string message)
    {
      return string.Format("Remote coverage analysis: {0}", message);
    }

    #region RemotePreparedProcess class

    /// <summary>
    /// Implements IPreparedProcess with no local operating system process behind it: ProcessId
    /// stays -1, and running and exit follow the remote coverage task.
    /// </summary>
    private class RemotePreparedProcess : IPreparedProcess
    {
      private readonly IThreading myThreading;
      private readonly IRemoteCoverageServerFacade myRemoteCoverageServerFacade;
      private readonly IUnitTestRun myRun;

      private readonly Task myExecuteCoverageTask;

      private readonly ILogger myLogger;

      public RemotePreparedProcess(
        [NotNull] IThreading threading,
        [CanBeNull] IRemoteCoverageServerFacade remoteCoverageServerFacade,
        [NotNull] IUnitTestRun run,
        [NotNull] string processName,
        [NotNull] Task executeCoverageTask, [CanBeNull] ILogger logger)
      {
        // Null arguments fail the assertion here rather than later, inside a continuation.
        myThreading = Assertion.NotNull(threading, "shellLocks != null");
        // The facade may not be obtained yet when the process is prepared; Kill tolerates null.
        myRemoteCoverageServerFacade = remoteCoverageServerFacade;
        myRun = Assertion.NotNull(run, "run != null");
        myExecuteCoverageTask = Assertion.NotNull(executeCoverageTask, "executeCoverageTask != null");
        myLogger = logger;

        // -1 marks that no local process id exists for this object.
        ProcessId = -1;
        ProcessName = processName;
      }

      public event ExitProcessHandler Exited;

      public event LineReadedHandler OutputLineRead;

      public event LineReadedHandler ErrorLineRead;

      public int ProcessId { get; }
      public int ExitCode { get; private set; }
      public bool IsRunning { get; private set; }
      public string ProcessName { get; }

      /// <summary>
      /// Arguments are not forwarded, so the logged command line shows only the process name.
      /// </summary>
      public string ProcessArgs
      {
        get { return ""; }
      }

      /// <summary>
      /// Output and Error are fixed texts; console output of the remote process is not brought
      /// back.
      /// </summary>
      public string Output
      {
        get { return "Not available"; }
      }

      public string Error
      {
        get { return "Not available"; }
      }

      /// <summary>
      /// Starts nothing itself; the remote work is already chained. The continuation runs on any
      /// outcome, so Exited fires even when the remote coverage failed or was canceled.
      /// </summary>
      public void Start()
      {
        myLogger.Info("Starting remote process: {0} {1}", ProcessName, ProcessArgs);
        IsRunning = true;

        myExecuteCoverageTask.ContinueWith(t =>
        {
          WaitForExitAndSignal();
        });
      }

      /// <summary>
      /// Reports exit code 0 on every path; a failure shows up only through the task and the logs.
      /// Copying the event into a local before the null check keeps a concurrent unsubscribe from
      /// causing a null call.
      /// </summary>
      private void WaitForExitAndSignal()
      {
        myLogger.Info("Remote process {0}:{1} has exited", ProcessName, ProcessId);

        IsRunning = false;

        ExitCode = 0;
        ExitProcessHandler tempExited = Exited;
        if (tempExited != null)
        {
          tempExited(this, 0);
        }
      }

      /// <summary>
      /// A null timeout means wait forever. The result is false when the timeout passes first, and
      /// Task.Wait rethrows if the task faulted or was canceled.
      /// </summary>
      public bool WaitForExit(TimeSpan? timeout = default(TimeSpan?))
      {
        return myExecuteCoverageTask.Wait(timeout ?? Timeout.InfiniteTimeSpan);
      }

      /// <summary>
      /// The abort request goes to the main thread, guarded by the launch lifetime. A null facade
      /// or an ended facade lifetime skips it, and myLogger.Catch logs any exception from AbortRun
      /// instead of throwing it.
      /// </summary>
      public void Kill()
      {
        myLogger.Info("Remote process {0}:{1} is being aborted", ProcessName, ProcessId);

        myThreading.Tasks.StartNew(myRun.Launch.Lifetime, Scheduling.MainGuarded,
          () =>
          {
            myRemoteCoverageServerFacade?.SynchronizedLifetime.ExecuteIfNotTerminated(
              () => { myLogger.Catch(() => { myRemoteCoverageServerFacade.AbortRun(myRun.Launch.Id, myRun.Id); }); });
          });
      }
      /// <summary>
      /// Nothing to release: this object holds no process handle or stream.
      /// </summary>
      public void Dispose() { }
    }

    #endregion
  }
}
