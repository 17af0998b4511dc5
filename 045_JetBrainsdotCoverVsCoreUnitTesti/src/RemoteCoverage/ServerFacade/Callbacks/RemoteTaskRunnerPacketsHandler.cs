/*
 * Receives task runner packets that the remote coverage server forwards through a callback, tagged
 * with a run id. Each packet is parsed as XML with a per-run PacketReader, matched by PacketName
 * to one of the open solution's ITaskRunnerPacketHandler components, preprocessed, and then handed
 * to that handler. The handler also gets a per-run RemoteChannel. Anything the channel sends goes
 * back through the task runners service. A channel lives in a shared dictionary from its first
 * packet until the service reports that the runner has stopped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml;
using JetBrains.dotCover.Ide.Core.SolutionInfrastructure.Model.Interface;
using JetBrains.dotCover.RemoteCoverageServer.Api;
using JetBrains.dotCover.RemoteCoverageServer.Api.Callbacks;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.ServerFacade.Callbacks
{
  /// <summary>
  /// ConcurrencyMode.Multiple and no synchronization context let callbacks arrive on several
  /// threads at once, so the channel dictionary is locked.
  /// </summary>
  [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
  internal abstract class RemoteTaskRunnerPacketsHandler : ITaskRunnerPacketsReceivingServiceCallbackContract
  {
    private readonly ILogger myLogger;

    private readonly IRemoteTaskRunnerPacketsPreprocessor myRemoteTaskRunnerPacketsPreprocessor;

    private readonly ITaskRunnersService myRemoteTaskRunnersService;

    private readonly ISolutionStateTracker mySolutionStateTracker;

    /// <summary>
    /// Maps run id to its channel. Every read and write happens under a lock on the dictionary
    /// itself.
    /// </summary>
    private readonly IDictionary<string, RemoteChannel>
      myRemoteChannels = new Dictionary<string, RemoteChannel>();

    protected RemoteTaskRunnerPacketsHandler(
      IRemoteTaskRunnerPacketsPreprocessor remoteTaskRunnerPacketsPreprocessor,
      ITaskRunnersService remoteTaskRunnersService,
      ISolutionStateTracker solutionStateTracker)
    {
      myLogger = Logger.GetLogger(GetType()); 
      myRemoteTaskRunnerPacketsPreprocessor = remoteTaskRunnerPacketsPreprocessor;
      myRemoteTaskRunnersService = remoteTaskRunnersService;
      mySolutionStateTracker = solutionStateTracker;
    }

    public void AcceptPacket(
      string runId,
      string packet)
    {
      // This check sits outside the try, so a missing solution reaches the caller as an exception
      // instead of being logged.
      if (mySolutionStateTracker.Solution == null)
      {
        throw new ApplicationException("Solution not found");
      }

      try
      {
        var handlers = mySolutionStateTracker.Solution.GetComponents<ITaskRunnerPacketHandler>();
        var remoteChannel = GetOrCreateRemoteChannel(runId);
        // The PacketReader is stored by the RemoteChannel constructor, so every packet of one run
        // is read with the same instance.
        PacketReader packetReader = (PacketReader) remoteChannel["packetReader"];
        using (TextReader textReader = new StringReader(packet))
        using (XmlReader reader = new XmlTextReader(textReader))
        {
          PacketData packetData = packetReader.ReadPacket(reader);
          // A packet whose name has no handler is dropped without preprocessing, and nothing is
          // logged.
          var handler = handlers.FirstOrDefault(h => h.PacketName == packetData.PacketName);
          if (handler != null)
          {
            // The preprocessor sees the packet before Accept, so the handler only runs on packets
            // that have already been preprocessed.
            myRemoteTaskRunnerPacketsPreprocessor.PreprocessPacket(runId, packetData);
            // The same XmlReader is passed on, so the handler continues reading from wherever
            // ReadPacket left it.
            handler.Accept(packetData.RemoteTask, packetData.Attributes, reader, remoteChannel);
          }
        }
      }
      catch (Exception e)
      {
        // Parsing and handler failures are logged rather than thrown, so one bad packet does not
        // fail the server's call.
        myLogger.Error(e);
      }
    }

    /// <summary>
    /// Lookup and insert share one lock, so concurrent first packets for the same run still produce
    /// a single channel.
    /// </summary>
    private RemoteChannel GetOrCreateRemoteChannel(string runId)
    {
      lock (myRemoteChannels)
      {
        RemoteChannel remoteChannel;
        if (myRemoteChannels.TryGetValue(runId, out remoteChannel))
        {
          return remoteChannel;
        }

        remoteChannel = new RemoteChannel(myLogger, runId, myRemoteTaskRunnersService);
        // Once the server reports that the runner has stopped, the entry is removed. A later
        // packet with the same run id then gets a fresh channel and PacketReader.
        remoteChannel.OnFinish(() =>
        {
          lock (myRemoteChannels)
          {
            myRemoteChannels.Remove(runId);
          }
        });
        myRemoteChannels[runId] = remoteChannel;
        return remoteChannel;
      }
    }

    /// <summary>
    /// A channel for one run that reaches the task runner through the remote service instead of a
    /// local connection. It also carries a keyed data bag for handlers.
    /// </summary>
    private class RemoteChannel : IRemoteChannel
    {
      private readonly ILogger myLogger;

      private readonly string myRunId;
      private readonly ITaskRunnersService myRemoteTaskRunnersService;

      private readonly IDictionary<string, object> myData = new Dictionary<string, object>();

      public RemoteChannel(ILogger logger, string runId, ITaskRunnersService remoteTaskRunnersService)
      {
        myLogger = logger;
        myRunId = runId;
        myRemoteTaskRunnersService = remoteTaskRunnersService;

        // Handlers read these entries through the indexer. Reading a key that was never set throws
        // KeyNotFoundException from the dictionary.
        myData["runId"] = runId;
        myData["packetReader"] = new PacketReader();
      }

      public void SendPacket(string packet)
      {
        myRemoteTaskRunnersService.SendPacketToTaskRunner(myRunId, packet);
      }

      public void SendPackets(IEnumerable<string> packets)
      {
        foreach (var packet in packets)
        {
          SendPacket(packet);
        }
      }

      public void Cancel()
      {
        // Cancel asks the runner to abort through a packet, whereas Stop asks the service to stop
        // the runner.
        SendPacket("<abort/>");
      }

      public void OnFinish(Action onFinishAction)
      {
        // The wait is asynchronous. The finish action reaches WaitTaskRunnerToStopCallback through
        // the AsyncState of the result.
        var waitTaskRunnerToStopState = new WaitTaskRunnerToStopState(onFinishAction);
        myRemoteTaskRunnersService.BeginWaitTaskRunnerToStop(myRunId, WaitTaskRunnerToStopCallback, waitTaskRunnerToStopState);
      }

      public bool IsActive { get; private set; }

      public MessageListener MessageListener { get; } = new MessageListener();
      
      private void WaitTaskRunnerToStopCallback(IAsyncResult asyncResult)
      {
        // A failure ending the wait is caught, so the finish action, and with it the dictionary
        // removal, still runs.
        myLogger.CatchSilent(() => { myRemoteTaskRunnersService.EndWaitTaskRunnerToStop(asyncResult); });

        (asyncResult.AsyncState as WaitTaskRunnerToStopState)?.OnFinishAction.Invoke();
      }

      public void Start()
      {
      }

      public void Stop()
      {
        myRemoteTaskRunnersService.StopTaskRunner(myRunId);
      }

      public object this[string key]
      {
        get { return myData[key]; }
        set { myData[key] = value; }
      }

      public void CloseSocket()
      {
      }

      /// <summary>
      /// Carries the finish action through the asynchronous wait, from OnFinish to the callback.
      /// </summary>
      private class WaitTaskRunnerToStopState
      {
        public Action OnFinishAction { get; private set; }

        public WaitTaskRunnerToStopState(Action onFinishAction)
        {
          OnFinishAction = onFinishAction;
        }
      }
    }
  }
}
