/*
 * Provides a directory rescanner whose scans run synchronously instead of being scheduled. The
 * scheduler runs each scan payload at once on the thread that created it, unless the isSuspeded
 * property is true, in which case payloads are queued. When that property falls back to false, the
 * queue is drained in arrival order.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.FileSystemTracker;
using JetBrains.Application.Threading.Tasks;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Threading;
using JetBrains.Util;

namespace JetBrains.TestFramework.Utils
{
  /// <summary>Executes full scan, as requested, synchronously on request.
  /// Suitable for unit tests, as provides exact predictable programming flow.</summary>
  public class TestDirectoryRescannerSynchronous : DirectoryRescanner
  {
    public TestDirectoryRescannerSynchronous(
      Lifetime lifetime, Func<FileSystemPath, bool> isIgnoredFolderFunc,
      [NotNull] IProperty<bool> isSuspeded, [NotNull] ILogger logger)
    : base(lifetime, isIgnoredFolderFunc, Scheduler(lifetime, isSuspeded, logger), logger)
    {
    }


    /// <summary>
    /// Captures the current dispatcher, so the returned scheduler may only be called on the
    /// creating thread.
    /// </summary>
    [NotNull]
    private static RescansScheduler Scheduler(Lifetime lifetime, [NotNull] IProperty<bool> isSuspeded, ILogger logger)
    {
      var dispatcherOfHomeThread = JetDispatcher.CurrentDispatcher;
      var suspendeds = new Queue<Action>();
      // On the falling front of isSuspeded (true to false) all queued payloads run; each is
      // wrapped in logger.Catch so one failure does not stop the others.
      isSuspeded.Change.Advise_FallingFront(lifetime, () =>
      {
        while (!suspendeds.IsEmpty())
          logger.Catch(suspendeds.Dequeue());
      });

      return FPayload =>
      {
        // Fails unless called on the creating thread.
        dispatcherOfHomeThread.AssertAccess();
        if (!isSuspeded.Value)
        {
          FPayload();
        }
        else
          suspendeds.Enqueue(FPayload);
      };
    }
  }
}
