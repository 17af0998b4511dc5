/*
 * Tracks one active remote coverage server chosen by the settings. It connects on a background
 * task and marks the server active on the dispatcher, then pings it from a dedicated thread until
 * the ping fails or is stopped. When the settings change, the active server is dropped, and a
 * cached ServerData for the new address is reused or a new connection attempt starts. A failed
 * attempt arms a one-shot timer that retries while coverage is enabled and no server is available.
 * Almost all state is touched on the dispatcher; only the active address is also locked, so
 * IsServerAvailable can be read from any thread.
 */
namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage
{
  using System;
  using System.Collections.Generic;
  using System.Threading;
  using JetBrains.Annotations;
  using JetBrains.Application;
  using JetBrains.Application.Threading;
  using JetBrains.Common.Util;
  using JetBrains.DataFlow;
  using JetBrains.dotCover.Ide.Core.SolutionInfrastructure.Model.Interface;
  using JetBrains.dotCover.Vs.Core.UnitTesting.Model.Interface.RemoteCoverage;
  using JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.ServerFacade;
  using JetBrains.Util;

  [ShellComponent]
  internal class RemoteCoverageServerAccessManager :
    IRemoteCoverageServerAccessManager,
    IRemoteCoverageServerConnectionStatusProvider,
    IRemoteCoverageServerAddressChecker
  {
    private const int TryEstablishConnectionTimerInterval = 5000; // time in ms between attempts for server discovery in case of unavailable server
    private const int PingActiveServerInterval = 20000; // time in ms between session validation for active server

    [NotNull] private readonly ILogger myLogger;
    [NotNull] private readonly Lifetime myLifetime;
    [NotNull] private readonly IRemoteCoverageSettingsProvider myRemoteCoverageSettingsProvider;
    [NotNull] private readonly IRemoteCoverageServerVersioningStrategy myRemoteCoverageServerVersioningStrategy;
    [NotNull] private readonly IRemoteTaskRunnerPacketsPreprocessor myRemoteTaskRunnerPacketsPreprocessor;
    [NotNull] private readonly ISolutionStateTracker mySolutionStateTracker;
    [NotNull] private readonly IThreading myThreading;

    /// <summary>
    /// Guards writes of myActiveServerAddress and the read in IsServerAvailable; TryGetServerFacade
    /// reads the address without it because it asserts dispatcher access instead.
    /// </summary>
    private readonly object myActiveServerAddressAsyncAccess = new object();
    /// <summary>
    /// Set to ask the current ping thread to exit; reset before each new ping thread starts so an
    /// earlier stop request does not end it at once.
    /// </summary>
    private readonly ManualResetEvent myStopPingServerRoutineEvent = new ManualResetEvent(false);
    /// <summary>
    /// Set by PingServerRoutine when it exits, so the active-usage cleanup can wait for the thread
    /// or see that it has already finished.
    /// </summary>
    private readonly ManualResetEvent myPingServerRoutineStoppedEvent = new ManualResetEvent(false);
    private string myActiveServerAddress;
    /// <summary>
    /// Non-null only between MarkServerAsActive and CleanupActiveServer; the settings handler
    /// checks it to decide whether there is an active server to drop.
    /// </summary>
    private LifetimeDefinition myActiveServerUsageLifetimeDefinition;
    /// <summary>
    /// Servers that answered a connection attempt, keyed by address; an entry is added under the
    /// server's health lifetime.
    /// </summary>
    [NotNull] private readonly IDictionary<string, ServerData> myAvailableServers = new Dictionary<string, ServerData>();

    /// <summary>
    /// Created with an infinite due time, so it fires only after StartTryEstablishConnectionTimer
    /// arms it.
    /// </summary>
    [NotNull] private readonly Timer myTryEstablishConnectionTimer;

    [NotNull] private readonly IProperty<RemoteCoverageServerConnectionStatus> myConnectionStatus;
    [NotNull] private readonly ISignal<UnsupportedServerVersionDetectedEventArgs> myUnsupportedServerVersionDetected;

    public RemoteCoverageServerAccessManager([NotNull] ILogger logger, [NotNull] Lifetime lifetime, [NotNull] IRemoteCoverageSettingsProvider remoteCoverageSettingsProvider, [NotNull] IRemoteCoverageServerVersioningStrategy remoteCoverageServerVersioningStrategy, [NotNull] IRemoteTaskRunnerPacketsPreprocessor remoteTaskRunnerPacketsPreprocessor, [NotNull] ISolutionStateTracker solutionStateTracker, [NotNull] IThreading threading)
    {
      myLogger = logger ?? throw new ArgumentNullException(nameof(logger));
      myLifetime = lifetime;
      myRemoteCoverageSettingsProvider = remoteCoverageSettingsProvider ?? throw new ArgumentNullException(nameof(remoteCoverageSettingsProvider));
      myRemoteCoverageServerVersioningStrategy = remoteCoverageServerVersioningStrategy ?? throw new ArgumentNullException(nameof(remoteCoverageServerVersioningStrategy));
      myRemoteTaskRunnerPacketsPreprocessor = remoteTaskRunnerPacketsPreprocessor ?? throw new ArgumentNullException(nameof(remoteTaskRunnerPacketsPreprocessor));
      mySolutionStateTracker = solutionStateTracker ?? throw new ArgumentNullException(nameof(solutionStateTracker));
      myThreading = threading ?? throw new ArgumentNullException(nameof(threading));

      myTryEstablishConnectionTimer = new Timer(TryEstablishConnectionTimerCallback, null, Timeout.Infinite, Timeout.Infinite);

      myConnectionStatus = new Property<RemoteCoverageServerConnectionStatus>(lifetime, $"{nameof(RemoteCoverageServerAccessManager)}.{nameof(ConnectionStatus)}");

      myUnsupportedServerVersionDetected = new Signal<UnsupportedServerVersionDetectedEventArgs>(lifetime, $"{nameof(RemoteCoverageServerAccessManager)}.{nameof(UnsupportedServerVersionDetected)}");

      remoteCoverageSettingsProvider.RemoteServerAccessSettingsChanged.Advise(lifetime, () =>
      {
        // The old server's ping thread and facade usage are ended before anything else, so that
        // two active servers never overlap.
        if (myActiveServerUsageLifetimeDefinition != null)
          CleanupActiveServer();

        if (!remoteCoverageSettingsProvider.RemoteCoverageEnabled)
        {
          myConnectionStatus.Value = RemoteCoverageServerConnectionStatus.None;
          return;
        }

        myConnectionStatus.Value = RemoteCoverageServerConnectionStatus.Disconnected;

        var serverAddress = remoteCoverageSettingsProvider.RemoteServerAddress;
        if (string.IsNullOrEmpty(serverAddress))
        {
          logger.Warn("Remote Coverage Server address is not specified");
          return;
        }

        // A server already known for this address is reused without a new handshake.
        if (myAvailableServers.TryGetValue(serverAddress, out var serverData))
          MarkServerAsActive(serverAddress, serverData);
        else
          TryEstablishConnectionWithServer(serverAddress);
      });

      // An empty address is handled inside TryEstablishConnectionWithServer with a warning and no
      // retry.
      if (remoteCoverageSettingsProvider.RemoteCoverageEnabled)
        TryEstablishConnectionWithServer(remoteCoverageSettingsProvider.RemoteServerAddress);
    }

    public bool IsServerAvailable
    {
      get
      {
        lock (myActiveServerAddressAsyncAccess)
          return !string.IsNullOrEmpty(myActiveServerAddress);
      }
    }

    /// <summary>
    /// Returns false if no server is active or its entry is gone. Otherwise the facade stays alive
    /// at least until the given lifetime ends, because ServerData counts that lifetime as a user.
    /// </summary>
    public bool TryGetServerFacade(Lifetime lifetime, out IRemoteCoverageServerFacade serverFacade)
    {
      myThreading.Dispatcher.AssertAccess();

      serverFacade = null;
      if (string.IsNullOrEmpty(myActiveServerAddress))
        return false;

      if (!myAvailableServers.TryGetValue(myActiveServerAddress, out var serverData))
        return false;

      serverFacade = serverData.GetFacade(lifetime);
      return true;
    }

    public ISignal<UnsupportedServerVersionDetectedEventArgs> UnsupportedServerVersionDetected => myUnsupportedServerVersionDetected;

    public IProperty<RemoteCoverageServerConnectionStatus> ConnectionStatus => myConnectionStatus;

    /// <summary>
    /// Builds a facade under a transient lifetime that is disposed right away; any failure in
    /// construction becomes false plus a message. The active-server state is left unchanged.
    /// </summary>
    public bool CheckServerAddress(string serverAddress, out string errorMessage)
    {
      errorMessage = null;

      try
      {
        // MelbeTra disable once ConvertToUsingDeclaration
        using (var lifetimeDefinition = new TransientLifetime())
          CreateRemoteCoverageServerFacade(lifetimeDefinition, serverAddress);

        return true;
      }
      catch (UnsupportedRemoteCoverageServerVersionException e)
      {
        errorMessage = $"Remote Coverage Server on {e.ServerAddress} has unsupported version: {e.Version}";
        return false;
      }
      catch (Exception e)
      {
        myLogger.LogExceptionSilently(e);
        errorMessage = e.Message;
        return false;
      }
    }

    private void TryEstablishConnectionWithServer(string serverAddress)
    {
      myThreading.Dispatcher.AssertAccess();

      if (string.IsNullOrEmpty(serverAddress))
      {
        myLogger.Warn("Remote Coverage Server address is not specified");
        return;
      }

      // The facade is built off the dispatcher, and its result is handled back on the dispatcher.
      myConnectionStatus.Value = RemoteCoverageServerConnectionStatus.Connecting;
      myThreading.ThreadManager.ExecuteTask(() =>
      {
        // Rooted in the eternal lifetime and not myLifetime, so the facade ends only by explicit
        // termination here or when ServerData's last user lifetime ends.
        var serverFacadeLifetimeDefinition = Lifetimes.Define(EternalLifetime.Instance);

        IRemoteCoverageServerFacade serverFacade = null;
        try
        {
          serverFacade = CreateRemoteCoverageServerFacade(serverFacadeLifetimeDefinition.Lifetime, serverAddress);
        }
        catch (UnsupportedRemoteCoverageServerVersionException e)
        {
          // An unsupported version is reported, but serverFacade stays null, so it is then handled
          // like any other failure: status Disconnected and a timer retry.
          myUnsupportedServerVersionDetected.Fire(new UnsupportedServerVersionDetectedEventArgs(e.ServerAddress, e.Version));
        }
        catch (Exception e)
        {
          myLogger.LogExceptionSilently(e);
        }

        myThreading.Dispatcher.BeginInvoke("TryEstablishConnectionWithServer", () =>
        {
          // The result is dropped if the component has ended, coverage was disabled, the address
          // changed meanwhile, or another attempt already registered this address.
          if (myLifetime.IsTerminated
            || !myRemoteCoverageSettingsProvider.RemoteCoverageEnabled
            || myRemoteCoverageSettingsProvider.RemoteServerAddress != serverAddress
            || myAvailableServers.TryGetValue(serverAddress, out _))
          {
            serverFacadeLifetimeDefinition.Terminate();
            return;
          }

          if (serverFacade == null)
          {
            myConnectionStatus.Value = RemoteCoverageServerConnectionStatus.Disconnected;
            serverFacadeLifetimeDefinition.Terminate();
            StartTryEstablishConnectionTimer();
            return;
          }

          // Child of the facade lifetime; it is also terminated on the dispatcher when the facade
          // reports a communication issue.
          var serverHealthLifetimeDefinition = Lifetimes.Define(serverFacadeLifetimeDefinition.Lifetime);
          serverFacade.CommunicationIssueOccured.Advise(serverHealthLifetimeDefinition.Lifetime, () =>
          {
            myThreading.Dispatcher.BeginInvoke(myLifetime, $"{nameof(ServerFacade)}.CommunicationIssueOccured", serverHealthLifetimeDefinition.Terminate);
          });

          var serverData = new ServerData(serverFacade, serverFacadeLifetimeDefinition, myThreading);
          myAvailableServers.Add(serverHealthLifetimeDefinition.Lifetime, serverAddress, serverData);
          // This runs when the health lifetime ends. It acts only if the facade lifetime has not
          // reported termination and this address is still active; then it drops the active
          // server, marks Disconnected and schedules a retry.
          serverHealthLifetimeDefinition.Lifetime.AddAction(() =>
          {
            if (serverFacadeLifetimeDefinition.IsTerminated || serverAddress != myActiveServerAddress)
              return;
            CleanupActiveServer();
            myConnectionStatus.Value = RemoteCoverageServerConnectionStatus.Disconnected;
            StartTryEstablishConnectionTimer();
          });
          MarkServerAsActive(serverAddress, serverData);
        });
      });
    }

    /// <summary>
    /// Requires that no server is active. Callers clean up first, or they reach this only after a
    /// check that runs when no usage lifetime is defined.
    /// </summary>
    private void MarkServerAsActive(string serverAddress, ServerData serverData)
    {
      myActiveServerUsageLifetimeDefinition = Lifetimes.Define(myLifetime);

      lock (myActiveServerAddressAsyncAccess)
        myActiveServerAddress = serverAddress;

      // This takes one usage of the facade under the active-usage lifetime, so the facade survives
      // for as long as the server stays active.
      var serverFacade = serverData.GetFacade(myActiveServerUsageLifetimeDefinition.Lifetime);

      myConnectionStatus.Value = RemoteCoverageServerConnectionStatus.Connected;
      // On cleanup, this blocks until the ping thread exits, which may wait through one GetVersion
      // call in progress. If the stopped event is already set, it returns at once.
      myActiveServerUsageLifetimeDefinition.Lifetime.AddAction(() =>
      {
        if (myPingServerRoutineStoppedEvent.WaitOne(0))
          return;

        myStopPingServerRoutineEvent.Set();
        myPingServerRoutineStoppedEvent.WaitOne();
      });

      myStopPingServerRoutineEvent.Reset();
      myPingServerRoutineStoppedEvent.Reset();
      // A dedicated background thread is used so the process can still exit while it sleeps
      // between pings.
      new Thread(() => PingServerRoutine(serverFacade))
      {
        IsBackground = true
      }.Start();
    }

    /// <summary>
    /// Each cycle waits up to 20000 ms for a stop request, then calls GetVersion. A stop request or
    /// any exception ends the loop. Leaving it changes neither ConnectionStatus nor the active
    /// address.
    /// </summary>
    private void PingServerRoutine([NotNull] IRemoteCoverageServerFacade serverFacade)
    {
      try
      {
        // NB: we don't want to visit ServerFacade through dispatcher, otherwise ServerFacade would be always available from RS thread. But it is expected to be available in other threads also, to make possible connect it to lifetime of currently established server connection and properly terminate in another threads
        while (true)
        {
          if (myStopPingServerRoutineEvent.WaitOne(PingActiveServerInterval))
            return;

          try
          {
            serverFacade.GetVersion();
          }
          catch
          {
            // NB: server doesn't respond, so connection to the server was disconnected. We don't care about exception reason and assume that server version is compatible, but server is unavailable.
            return;
          }
        }
      }
      finally
      {
        // The event is set on every exit path, so the wait in the active-usage cleanup cannot hang
        // on a finished thread.
        myPingServerRoutineStoppedEvent.Set();
      }
    }

    /// <summary>
    /// Requires a non-null myActiveServerUsageLifetimeDefinition. Terminating it stops the ping
    /// thread and releases the active usage of the facade.
    /// </summary>
    private void CleanupActiveServer()
    {
      myActiveServerUsageLifetimeDefinition.Terminate();
      myActiveServerUsageLifetimeDefinition = null;
      lock (myActiveServerAddressAsyncAccess)
        myActiveServerAddress = null;
    }

    private void StartTryEstablishConnectionTimer()
    {
      // Due in 5000 ms with no period, so each call arms a single retry and calling it again
      // re-arms it.
      myTryEstablishConnectionTimer.Change(TryEstablishConnectionTimerInterval, Timeout.Infinite);
    }

    private void TryEstablishConnectionTimerCallback(object state)
    {
      // Timer callbacks run on a pool thread, so the work is moved to the dispatcher under
      // myLifetime.
      myThreading.Dispatcher.BeginInvoke(myLifetime, "TryEstablishConnectionTimerCallback", () =>
      {
        // Skipped if coverage was disabled or a server became available before the callback ran.
        if (!myRemoteCoverageSettingsProvider.RemoteCoverageEnabled || IsServerAvailable)
          return;

        TryEstablishConnectionWithServer(myRemoteCoverageSettingsProvider.RemoteServerAddress);
      });
    }

    [NotNull]
    private IRemoteCoverageServerFacade CreateRemoteCoverageServerFacade(Lifetime lifetime, string serverAddress)
      => new RemoteCoverageServerFacade(myLogger, lifetime, serverAddress, myRemoteCoverageServerVersioningStrategy, myRemoteTaskRunnerPacketsPreprocessor, mySolutionStateTracker, myThreading);

    // NB: on case when several solutions will work with the same server, server facade will be available through each of the solution. It will be prevented by usage tracking - ServerData.myServerFacadeUsageLifetimes and ServerData.myServerFacadeLifetimeDefinition
    private class ServerData
    {
      [NotNull] private readonly IRemoteCoverageServerFacade myServerFacade;
      [NotNull] private readonly LifetimeDefinition myServerFacadeLifetimeDefinition;
      [NotNull] private readonly IThreading myThreading;
      /// <summary>
      /// Lifetimes currently using the facade; when the last one ends, the facade lifetime is
      /// terminated, which also ends its health lifetime.
      /// </summary>
      [NotNull] private readonly ICollection<Lifetime> myServerFacadeUsageLifetimes = new List<Lifetime>(1);

      public ServerData(IRemoteCoverageServerFacade serverFacade, LifetimeDefinition serverFacadeLifetimeDefinition, IThreading threading)
      {
        myServerFacade = serverFacade;
        myServerFacadeLifetimeDefinition = serverFacadeLifetimeDefinition;
        myThreading = threading;
      }

      /// <summary>
      /// Provides server facade that can be used up to termination of <paramref name="lifetime"/>
      /// </summary>
      [NotNull]
      public IRemoteCoverageServerFacade GetFacade(Lifetime lifetime)
      {
        // A lifetime that already uses the facade is not counted again, so it releases only one
        // entry.
        if (myServerFacadeUsageLifetimes.Contains(lifetime))
          return myServerFacade;

        myServerFacadeUsageLifetimes.Add(lifetime);

        // The release runs on the dispatcher. For example, if the active usage and a test run's
        // lifetime both hold the facade, ending the active usage leaves one entry, and the facade
        // ends only when the run ends.
        lifetime.AddAction(() => myThreading.Dispatcher.BeginOrInvoke("ServerFacade.Release", () =>
        {
          myServerFacadeUsageLifetimes.Remove(lifetime);
          if (myServerFacadeUsageLifetimes.Count == 0)
            myServerFacadeLifetimeDefinition.Terminate();
        }));

        return myServerFacade;
      }
    }
  }
}
