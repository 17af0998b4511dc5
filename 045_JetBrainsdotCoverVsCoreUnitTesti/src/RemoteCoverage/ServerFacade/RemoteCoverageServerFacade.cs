/*
 * A client-side facade to a remote coverage server over WCF, with every service proxy taken from
 * one ClientsPool. The constructor connects in a fixed order. It checks the server version first
 * and throws for unsupported versions before any other service is registered. It then registers
 * the workspace host, file storage, task runner, launch controller and client registration
 * services. Workspace hosts and file storages are tied to lifetimes supplied by callers and
 * released on a background task when those end, but only while the facade's own lifetime is alive.
 * Communication failures fire CommunicationIssueOccured and surface as
 * RemoteCoverageServerCommunicationException.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Common.WCF;
using JetBrains.Common.WCF.Client;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.SolutionInfrastructure.Model.Interface;
using JetBrains.dotCover.RemoteCoverageServer.Api;
using JetBrains.dotCover.RemoteCoverageServer.Api.Callbacks;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.ServerFacade.Callbacks;
using JetBrains.dotCover.Workspace;
using JetBrains.dotCover.Workspace.Contract.Filtering;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Launch;
using JetBrains.Util;
using JetBrains.Util.Threading;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.ServerFacade
{
  [UsedImplicitly]
  internal class RemoteCoverageServerFacade : IRemoteCoverageServerFacade
  {
    [NotNull]
    private readonly ILogger myLogger;
    [NotNull]
    private readonly IThreading myThreading;
    /// <summary>
    /// Guards the deferred releases, so none are sent once the facade's lifetime has terminated.
    /// </summary>
    [NotNull]
    private readonly SynchronizedLifetime mySynchronizedLifetime;
    /// <summary>
    /// A new GUID per facade instance. It is used to register with the server and to scope file
    /// storages to this client.
    /// </summary>
    [NotNull]
    private readonly string myClientId;
    [NotNull]
    private readonly IVersionService myVersionService;
    [NotNull]
    private readonly IWorkspaceHostsService myWorkspaceHostsService;
    [NotNull]
    private readonly IFileStorageService myFileStorageService;
    [NotNull]
    private readonly IUnitTestLaunchControllersService myUnitTestLaunchControllersService;

    public RemoteCoverageServerFacade(
      [NotNull] ILogger logger,
      [NotNull] Lifetime lifetime,
      [NotNull] string serverAddress,
      [NotNull] IRemoteCoverageServerVersioningStrategy serverVersioningStrategy,
      [NotNull] IRemoteTaskRunnerPacketsPreprocessor remoteTaskRunnerPacketsPreprocessor,
      [NotNull] ISolutionStateTracker solutionStateTracker,
      [NotNull] IThreading threading)
    {
      myLogger = logger;
      ServerAddress = serverAddress;
      myThreading = threading;
      myClientId = Guid.NewGuid().ToString();

      // Created before the pool because the exception handler built just below reads this signal
      // from the facade.
      CommunicationIssueOccured = new Signal<string>(lifetime, GetType().Name + ".CommunicationIssueOccured");

      logger.Info("Connecting to Remote Coverage Server on {0}...", serverAddress);

      // The handler receives this facade before construction finishes. It only uses
      // CommunicationIssueOccured, which is already assigned by then.
      var clientsPool = new ClientsPool(
        serverAddress,
        "dotCover_RemoteCoverageServer",
        new CommunicationExceptionHandler(this));

      // The version is fetched first with a short timeout, so an unreachable or unsupported server
      // fails before the long-timeout services are set up.
      myVersionService = RegisterAndGetService<IVersionService>(clientsPool, lifetime, TimeSpan.FromSeconds(5d));

      Version serverVersion = myVersionService.GetVersion();
      if (!serverVersioningStrategy.IsSupportedVersion(serverVersion))
      {
        throw new UnsupportedRemoteCoverageServerVersionException(serverAddress, serverVersion);
      }

      // Ten minutes is allowed here because GetWorkspaceHostAsync is awaited synchronously in
      // LaunchWorkspaceHost.
      myWorkspaceHostsService = RegisterAndGetService<IWorkspaceHostsService>(clientsPool, lifetime, TimeSpan.FromMinutes(10d));

      // Uploads are sent as a stream. RegisterAndGetService turns off reliable sessions for any
      // transfer mode that is not Buffered.
      myFileStorageService = RegisterAndGetService<IFileStorageService>(
        clientsPool,
        lifetime,
        TimeSpan.MaxValue,
        null,
        TransferMode.StreamedRequest);

      // This service is not kept in a field. The launch controllers' callback handler uses it to
      // send packets back to task runners.
      var taskRunnersService = RegisterAndGetService<ITaskRunnersService>(clientsPool, lifetime, TimeSpan.MaxValue);

      var unitTestLaunchControllersServiceCallbackHandler = new UnitTestLaunchControllersServiceCallbackHandler(
        remoteTaskRunnerPacketsPreprocessor,
        taskRunnersService,
        solutionStateTracker);

      // Passing the callback handler lets the server call back into this client for packets,
      // element ids and launch output.
      myUnitTestLaunchControllersService = RegisterAndGetService<IUnitTestLaunchControllersService>(
        clientsPool,
        lifetime,
        TimeSpan.MaxValue,
        unitTestLaunchControllersServiceCallbackHandler);

      var clientRegistrationService = RegisterAndGetService<IClientRegistrationService>(
        clientsPool,
        lifetime,
        TimeSpan.FromSeconds(5d),
        new ClientRegistrationServiceCallbackHandler(logger));

      // RegisterClient runs immediately, and UnregisterClient runs when the lifetime terminates.
      // An unregister failure is caught so termination carries on.
      lifetime.AddBracket(
        () => { clientRegistrationService.RegisterClient(myClientId); },
        () => myLogger.CatchSilent(() => { clientRegistrationService.UnregisterClient(myClientId); }));

      // AnyThread allows the facade lifetime to terminate from whichever thread ends it.
      mySynchronizedLifetime = new SynchronizedLifetime(lifetime, SynchronizedLifetime.TerminationThreadAffinity.AnyThread);

      logger.Info("Connection with Remote Coverage Server on {0} established", serverAddress);
    }

    [NotNull]
    public SynchronizedLifetime SynchronizedLifetime => mySynchronizedLifetime;

    [NotNull]
    public string ServerAddress { get; }

    [NotNull]
    public Version GetVersion()
    {
      return myVersionService.GetVersion();
    }

    public void LaunchWorkspaceHost(
      [NotNull] SynchronizedLifetime synchronizedWorkspaceLifetime,
      out string workspaceHostServicesBaseAddress,
      out string workspaceId)
    {
      // The base address is always the server address. workspaceId stays null if the caller's
      // lifetime has already ended.
      workspaceHostServicesBaseAddress = ServerAddress;
      workspaceId = null;

      if (synchronizedWorkspaceLifetime.IsTerminated)
      {
        return;
      }

      workspaceId = myWorkspaceHostsService.GetWorkspaceHostAsync().Result;

      // Out parameters cannot be captured in lambdas, so the id is copied to a local for the
      // deferred release.
      var localWorkspaceId = workspaceId;
      // ExecuteIfNotTerminated returns false if the workspace lifetime ended after the host was
      // obtained. In that case the host is released at once on this thread instead of being
      // scheduled.
      bool scheduled = synchronizedWorkspaceLifetime.ExecuteIfNotTerminated(() =>
      {
        synchronizedWorkspaceLifetime.Lifetime.AddAction(() =>
        {
          myThreading.ThreadManager.ExecuteTask(() =>
          {
            myLogger.Catch(() => mySynchronizedLifetime.ExecuteIfNotTerminated(
              () => myWorkspaceHostsService.ReleaseWorkspaceHost(localWorkspaceId)));
          }, ApartmentState.Unknown);
        });
      });

      if (!scheduled)
      {
        myWorkspaceHostsService.ReleaseWorkspaceHost(workspaceId);
      }
    }

    public void CreateFileStorage(
      [NotNull] string storageId,
      [NotNull] SynchronizedLifetime synchronizedStorageLifetime)
    {
      // If the storage already exists, this call neither creates it nor schedules its removal.
      if (synchronizedStorageLifetime.IsTerminated || myFileStorageService.StorageExists(myClientId, storageId))
      {
        return;
      }

      myFileStorageService.CreateStorage(myClientId, storageId);

      // As in LaunchWorkspaceHost, removal is deferred to the end of the storage lifetime, or done
      // at once if that lifetime has already ended.
      var scheduled = synchronizedStorageLifetime.ExecuteIfNotTerminated(() =>
      {
        synchronizedStorageLifetime.Lifetime.AddAction(() =>
        {
          myThreading.ThreadManager.ExecuteTask(() =>
          {
            myLogger.Catch(() => mySynchronizedLifetime.ExecuteIfNotTerminated(
              () => myFileStorageService.RemoveStorage(myClientId, storageId)));
          }, ApartmentState.Unknown);
        });
      });

      if (!scheduled)
      {
        myFileStorageService.RemoveStorage(myClientId, storageId);
      }
    }

    public bool TryUploadFileToStorage(
      [NotNull] string storageId,
      [NotNull] string fileName,
      DateTime fileModificationTime,
      [NotNull] string fileNameInStorage,
      out string remoteFileName)
    {
      // A remote copy at least as new as the local file is reused. For example, a remote copy from
      // 10:05 and a local file from 10:00 skip the upload.
      var remoteFileInfo = myFileStorageService.TryGetRemoteFileInfo(myClientId, storageId, fileNameInStorage);
      if (remoteFileInfo != null)
      {
        if (remoteFileInfo.FileModificationTime >= fileModificationTime)
        {
          remoteFileName = remoteFileInfo.FileName;
          myLogger.Trace("File '{0}' already exists on the remote coverage server", fileName);
          return true;
        }
      }

      // The file is opened read-only with FileShare.Read, so other readers are not blocked during
      // the upload.
      using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
      {
        var startTime = DateTime.Now;
        var uploadFileRequest = new UploadFileRequest
        {
          StorageId = storageId,
          ClientId = myClientId,
          FileByteStream = fileStream,
          FileNameInStorage = fileNameInStorage,
          FileModificationTimeUtc = fileModificationTime.ToUniversalTime()
        };
        // EndUploadFile is called straight after BeginUploadFile, so this method blocks until the
        // upload completes.
        var asyncResult = myFileStorageService.BeginUploadFile(uploadFileRequest, null, null);

        UploadFileResult uploadFileResult = myFileStorageService.EndUploadFile(asyncResult);
        // Timing and size are logged only when tracing is on, and while the stream is still open
        // so Length can be read.
        if (myLogger.IsTraceEnabled())
        {
          if (uploadFileResult.Succeeded)
          {
            var timeInMs = Convert.ToInt32((DateTime.Now.Subtract(startTime)).TotalMilliseconds);
            myLogger.Trace(
              "File '{0}' uploaded to the remote coverage server in {1} ms, size={2} bytes",
              fileName,
              timeInMs,
              fileStream.Length);
          }
          else
          {
            myLogger.Trace("Failed to upload file '{0}' to the remote coverage server", fileName);
          }
        }

        // RemoteFileName is copied from the result whether or not the upload succeeded.
        remoteFileName = uploadFileResult.RemoteFileName;
        return uploadFileResult.Succeeded;
      }
    }

    public void CreateUnitTestLaunchController(
      [NotNull] string sessionId,
      [NotNull] string launchId,
      [NotNull] WorkspaceId workspaceId,
      [CanBeNull] CoverageFilterSet coverageFilters,
      [CanBeNull] AttributeFilterSet attributeFilters)
    {
      // The workspace id goes to the server as its string form, together with this client's id.
      myUnitTestLaunchControllersService.CreateUnitTestLaunchController(
        myClientId,
        sessionId,
        launchId,
        workspaceId.ToString(),
        coverageFilters,
        attributeFilters);
    }

    /// <summary>
    /// The server's task is returned as is, so the caller decides whether to wait for the runner's
    /// coverage.
    /// </summary>
    public System.Threading.Tasks.Task CoverTaskRunner(
      [NotNull] string launchId,
      [NotNull] string runId,
      [NotNull] string runnerName)
    {
      return myUnitTestLaunchControllersService.CoverTaskRunner(
        launchId,
        runId,
        runnerName);
    }

    public void AbortRun(
      [NotNull] string launchId,
      [NotNull] string runId)
    {
      myUnitTestLaunchControllersService.AbortRun(
        launchId,
        runId);
    }

    public System.Threading.Tasks.Task BeforeLaunchFinished(
      [NotNull] string launchId)
    {
      return myUnitTestLaunchControllersService.BeforeLaunchFinished(launchId);
    }

    [NotNull]
    public ISignal<string> CommunicationIssueOccured { get; }

    /// <summary>
    /// Every service gets the same open and close timeouts. Reliable sessions are used only for
    /// buffered transfers, and the proxy comes from the shared pool.
    /// </summary>
    [NotNull]
    private static TService RegisterAndGetService<TService>(
      [NotNull] ClientsPool clientsPool,
      Lifetime lifetime,
      TimeSpan operationTimeout,
      [CanBeNull] object callbackService = null,
      TransferMode transferMode = TransferMode.Buffered)
    {
      Type contractType = typeof(TService);
      var clientEntry = new ServiceClientEntry
      {
        ContractType = contractType,
        RelativeServiceAddress = RemoteCoverageServerServicesAddressHelper.GetRelativeServiceAddress(contractType),
        CallbackService = callbackService,
        OpenTimeout = TimeSpan.FromSeconds(10d),
        CloseTimeout = TimeSpan.FromSeconds(5d),
        OperationTimeout = operationTimeout,
        TransferMode = transferMode,
        UseReliableSession = transferMode == TransferMode.Buffered
      };

      clientsPool.RegisterService(lifetime, clientEntry);
      return clientsPool.GetService<TService>();
    }

    /// <summary>
    /// Passes faults reported by the server through unchanged. Any other failure fires the facade's
    /// signal and then throws RemoteCoverageServerCommunicationException without the original
    /// exception attached.
    /// </summary>
    private class CommunicationExceptionHandler : ICommunicationExceptionHandler
    {
      [NotNull]
      private readonly IRemoteCoverageServerFacade myRemoteCoverageServerFacade;

      public CommunicationExceptionHandler([NotNull] IRemoteCoverageServerFacade remoteCoverageServerFacade)
      {
        myRemoteCoverageServerFacade = remoteCoverageServerFacade;
      }

      public void HandleFaultException(FaultException e) => throw e;

      public void HandleException(Exception e)
      {
        myRemoteCoverageServerFacade.CommunicationIssueOccured.Fire(
          "Communication with the remote coverage server failed");
        throw new RemoteCoverageServerCommunicationException();
      }
    }
  }
}
