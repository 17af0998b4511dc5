/*
 * Sends each finished snapshot to the consumer registered for its process. The constructor advises
 * every snapshot-done signal in the collection. OnSnapshotDone looks up the snapshot's process id,
 * then walks up parent processes until a registered id is found. If none is found it falls back to
 * any registered consumer, and it drops the snapshot only when no consumer exists. Each read of
 * the consumer dictionary takes a lock on it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotMemoryUnit.Server
{
  [UsedImplicitly]
  public class ChildProcessSnapshotService
  {
    private readonly Dictionary<int, ISnapshotConsumer> mySnapshotConsumers;
    private readonly ILogger myLogger = Logger.GetLogger<ChildProcessSnapshotService>();

    public ChildProcessSnapshotService([NotNull] ListEvents<ISignal<SnapshotInfo>> snapshotDoneSignalCollection,
      [NotNull] Dictionary<int, ISnapshotConsumer> snapshotConsumers,
      [NotNull] Lifetime lifetime)
    {
      if (snapshotDoneSignalCollection == null) throw new ArgumentNullException(nameof(snapshotDoneSignalCollection));
      if (snapshotConsumers == null) throw new ArgumentNullException(nameof(snapshotConsumers));

      mySnapshotConsumers = snapshotConsumers;
      // Each signal stays advised for the lifetime of its item in the collection.
      snapshotDoneSignalCollection.ForEachItem(lifetime, (itemLifetime, signal) =>
      {
        signal.Advise(itemLifetime, OnSnapshotDone);
      });
    }

    private void OnSnapshotDone(SnapshotInfo snapshotInfo)
    {
      Logger.Catch(() =>
      {
        var processId = snapshotInfo.ProcessInfo.ProcessId;

        ISnapshotConsumer consumer;
        lock (mySnapshotConsumers)
        {
          mySnapshotConsumers.TryGetValue(processId, out consumer);
        }

        // For example, a snapshot from process 300 whose parent 200 has no consumer but whose
        // grandparent 100 does goes to the consumer of 100. The loop stops when no parent is
        // returned.
        while (consumer == null)
        {
          var parentProcess = GetParentProcess(processId);
          if (parentProcess == null)
            break;
        
          processId = parentProcess.Id;
          // The parent Process is disposed once its id has been taken.
          parentProcess.Dispose();
          lock (mySnapshotConsumers)
          {
            mySnapshotConsumers.TryGetValue(processId, out consumer);
          }
        }

        if (consumer == null)
        {
          lock (mySnapshotConsumers)
          {
            // When no ancestor is registered, the first value in dictionary enumeration order
            // receives the snapshot.
            consumer = mySnapshotConsumers.Values.FirstOrDefault();
          }
        }

        if (consumer == null)
        {
          myLogger.Info("Snapshot dropped: {0}", snapshotInfo);
          return;
        }

        myLogger.Info("Snapshot: {0}", snapshotInfo);
        consumer.AddSnapshot(snapshotInfo);
      });
    }

    [CanBeNull]
    private Process GetParentProcess(int processId)
    {
      // Errors while opening the process or reading its parent are logged by Catch; a null result
      // ends the ancestor walk.
      return myLogger.Catch(() =>
      {
        // The child handle is disposed after the parent is obtained; the caller owns the returned
        // parent.
        using (var process = ProcessUtil.GetProcessById((uint) processId))
          return ProcessUtil.GetParent(process);
      });
    }
  }
}
