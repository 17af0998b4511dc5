/*
 * Receiving side of the per-node logger channels. It opens one shared-memory reader per node
 * number and sends every event read from any of them to a single callback. Each reader's name is
 * built from the same id and node number that a sending sink uses, so node i's sink and reader i
 * share a region.
 */
using System;
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.MsBuildRunner.Protocol.Connections;
using JetBrains.MsBuildRunner.Runner.SolutionBuilder.BuildEvents;
using JetBrains.Util;
using JetBrains.Util.Threading.Mmf;

namespace JetBrains.MsBuildRunner.Runner.Common
{
  public class TaskLoggerMessageListener
  {
    private readonly List<SharedMemoryMessageReader<IBuildEventArgsInfo>> mySharedMemoryMessageReaders;
    private readonly Action<IBuildEventArgsInfo> myBuildEventProcessingResultCallback;
    private readonly ILogger myLogger;

    /// <summary>
    /// With loggerCounts 3, readers are opened for nodes 0, 1 and 2. A count of zero or less opens
    /// none, and the callback is never called.
    /// </summary>
    public TaskLoggerMessageListener(Lifetime lifetime, int loggerCounts, string id, Action<IBuildEventArgsInfo> buildEventProcessingResultCallback, ILogger logger)
    {
      myBuildEventProcessingResultCallback = buildEventProcessingResultCallback;
      myLogger = logger;
      mySharedMemoryMessageReaders = new List<SharedMemoryMessageReader<IBuildEventArgsInfo>>();
      for (int i = 0; i < loggerCounts; i++)
      {
        var sharedMemoryMessageReader = new SharedMemoryMessageReader<IBuildEventArgsInfo>(lifetime,
          ControllerPointsUtil.GetLoggerToControllerTaskPointName(id, i),
          ControllerPointsUtil.MessageSerializedSizeLimit, HandleMessage);
        mySharedMemoryMessageReaders.Add(sharedMemoryMessageReader);
      }
    }

    /// <summary>
    /// Passes events from all the readers to the one callback, without filtering or changing them.
    /// </summary>
    private void HandleMessage(IBuildEventArgsInfo message)
    {
      myBuildEventProcessingResultCallback(message);
    }
  }
}
