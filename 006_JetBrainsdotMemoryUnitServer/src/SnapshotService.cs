/*
 * Hands out increasing snapshot ids, one booking at a time, and subscribes a handler to the signal
 * raised when a snapshot is done.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotMemoryUnit.Server
{
  public class SnapshotService : ISnapshotService
  {
    private readonly ILogger myLogger = Logger.GetLogger<SnapshotService>();
    /// <summary>
    /// Starts signalled, so the first BookSnapshot does not wait.
    /// </summary>
    private readonly ManualResetEvent myPendingSnapshot = new ManualResetEvent(true);
    private readonly Dictionary<int, SnapshotInfo> myUserSideSnapshotIdToSnapshotInfo = new Dictionary<int, SnapshotInfo>();
    private int myPendingSnapshotId;

    public SnapshotService([NotNull] ISignal<SnapshotInfo> snapshotDone, Lifetime lifetime)
    {
      if (snapshotDone == null) throw new ArgumentNullException(nameof(snapshotDone));

      // The handler stays subscribed for the given lifetime.
      snapshotDone.Advise(lifetime, OnSnapshotDone);
    }

    public int BookSnapshot()
    {
      myPendingSnapshot.WaitOne(); // ensure only one snapshot will be done
      // Resetting after the wait makes the next booking wait until the event is set again.
      myPendingSnapshot.Reset();
      // Ids start at 1 and grow by one per booking.
      myPendingSnapshotId++;

      return myPendingSnapshotId;
    }

    private void OnSnapshotDone([NotNull] SnapshotInfo snapshotInfo)
    {
      myLogger.Catch(() =>
      {
        return;
      });
    }
  }
}
