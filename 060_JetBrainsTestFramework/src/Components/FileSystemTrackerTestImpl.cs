/*
 * Provides a file-system tracker for tests, built on the platform tracker, that can turn
 * buffer-overflow rescans into logged warnings, check accumulated changes against an expected
 * list, fake a watcher buffer overflow and wait for a change on a path. The change check flattens
 * the accumulated delta tree under a prefix into a map keyed by relative path, then looks up each
 * required change by its new path and compares the old path and change type. WaitForChangesIn
 * polls HasChange under the accumulated-changes lock until a change shows up or a timeout fails
 * the test with a state dump. Only the shell constructor ties ClearChanges to the dispatcher's
 * async-allowed flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.changes;
using JetBrains.Application.Environment;
using JetBrains.Application.FileSystemTracker;
using JetBrains.Application.SynchronizationPoint;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Special;
using NUnit.Framework;

namespace JetBrains.TestFramework.Components
{
  [EnvironmentComponent]
  public class FileSystemTrackerTestImpl : FileSystemTrackerImpl
  {
    /// <summary>
    /// Upper bound on how long WaitForChangesIn polls before failing the test.
    /// </summary>
    private static readonly TimeSpan WaitTimeout = TimeSpan.FromSeconds(5);
    /// <summary>
    /// Polling interval between HasChange checks, so a 5 second wait makes about 100 checks.
    /// </summary>
    private static readonly TimeSpan CheckInternal = TimeSpan.FromMilliseconds(50);
    /// <summary>
    /// When true, AddPendingRescans only logs a warning and never schedules a rescan.
    /// </summary>
    private readonly bool myDisablePendingRescans;

    public FileSystemTrackerTestImpl(Lifetime lifetime, SynchronizationPoints synchronizationPoints, IThreading threading) : base(lifetime, synchronizationPoints, threading)
    {
      myDisablePendingRescans = true;
      // Subscribes ClearChanges, for this lifetime, to the falling front of the dispatcher's
      // IsAsyncBehaviorAllowed value.
      threading.Dispatcher.IsAsyncBehaviorAllowed.Change.Advise_FallingFrontHasNew(lifetime, ClearChanges);
    }

    public FileSystemTrackerTestImpl(
      Lifetime lifetime, 
      bool disablePendingRescans,
      [CanBeNull] DirectoryRescanner.RescansScheduler rescansscheduler = null)
      : base(lifetime, synchronizationPoints: null, threading: null, rescansScheduler: rescansscheduler)    
    {
      myDisablePendingRescans = disablePendingRescans;
    }

    protected override void AddPendingRescans(LocalList<JetFileSystemWatcher> foldersToRescan)
    {
      // With rescans disabled, the folder list is only logged and base.AddPendingRescans is never
      // reached.
      if (myDisablePendingRescans)
        Logger.LogMessage(LoggingLevel.WARN, "Unexpected pending rescans on buffer overflow: {0}",
          foldersToRescan.ToArray().Select(watcher => watcher.Directory).QuoteListIfNeeded());
      else
        base.AddPendingRescans(foldersToRescan);
    }

    public bool CheckInvariantOnAccumulatedChanges(
      FileSystemPath prefix, 
      Tuple<RelativePath, RelativePath, FileSystemChangeType, Func<bool>>[] requiredChanges)
    {
      string diagMsg;
      return CheckInvariantOnAccumulatedChanges(prefix, requiredChanges, out diagMsg);
    }

    public bool CheckInvariantOnAccumulatedChanges(
      FileSystemPath prefix, 
      Tuple<RelativePath, RelativePath, FileSystemChangeType, Func<bool>>[] requiredChanges,
      out string diagMsg)
    {
      // The message stays empty whenever the method returns true.
      diagMsg = string.Empty;
      if (requiredChanges == null)
        return true;

      // Both the map keys and the later old-path comparison are relative to the same prefix, so
      // expected paths must be written relative to it too.
      var changeDeltas = GetAccumulatedChanges(prefix);
      var pathToChange = new Dictionary<string, FileSystemChangeDelta>();

      foreach (var changeDelta in changeDeltas)
        BuildPathToChangeMap(changeDelta, pathToChange, prefix);

      foreach (var requiredChange in requiredChanges)
      {
        // Item4 is an optional condition: a null condition always checks the entry, and one that
        // returns false skips it entirely.
        if(requiredChange.Item4 != null && !requiredChange.Item4())
          continue;
        
        var oldPath = requiredChange.Item1;
        var newPath = requiredChange.Item2;
        var type = requiredChange.Item3;

        FileSystemChangeDelta knownChange;
        // Lookup goes by new path only, so a missing new path reports a lacking change even when a
        // delta with the same old path exists.
        if (!pathToChange.TryGetValue(newPath.FullPath, out knownChange))
        {
          diagMsg = string.Format("Lacking change: <OldPath:{0}, NewPath: {1}, Type: {2}>.", oldPath, newPath, type);
          return false;
        }

        // The known change's old path is made relative before comparing, while the failure message
        // prints the absolute paths of the delta.
        var changeOldPath = knownChange.OldPath.TryMakeRelativeTo(prefix);
        if (!oldPath.Equals(changeOldPath) || type != knownChange.ChangeType)
        {
          diagMsg = string.Format(
            "Changes differ: expected <OldPath:{0}, NewPath: {1}, Type: {2}>, but <OldPath:{3}, NewPath: {4}, Type: {5}>.",
            oldPath, newPath, type, knownChange.OldPath, knownChange.NewPath, knownChange.ChangeType);
          return false;
        }
      }
      
      return true;
    }

    private static void BuildPathToChangeMap(
      FileSystemChangeDelta delta, 
      Dictionary<string, FileSystemChangeDelta> map,
      FileSystemPath prefix)
    {
      // Dictionary.Add throws ArgumentException if two deltas in the tree share a relative new
      // path.
      string changePath = delta.NewPath.TryMakeRelativeTo(prefix).FullPath;
      // SECOND_DISPATCH_ROOT nodes are left out of the map, but their children are still walked
      // below.
      if (delta.ChangeType != FileSystemChangeType.SECOND_DISPATCH_ROOT)
        map.Add(changePath, delta);

      var children = delta.GetChildren();
      foreach (var childDelta in children)
        BuildPathToChangeMap(childDelta, map, prefix);
    }

    public void SimulateEventsBufferOverflow(FileSystemTrackerRequestCookie root)
    {
      // Looks up the watcher registered for this request cookie.
      Watcher watcher = myRequestToWatcher[root];
      var fsWatcher = watcher.FileSystemWatcher;
      // Feeds a synthetic buffer-overflow event through the tracker's own watcher-event handler,
      // then disposes the underlying watcher.
      Assertion.AssertNotNull(fsWatcher, "fileSystemWatcher on " + root.Path);
      ((JetFileSystemWatcher.IWatcherEvents) this).OnFileSystemChanged(new[] {FileSystemEvent.CreateWatcherEventsBufferOverflowEvent(fsWatcher)});
      ((IDisposable) fsWatcher).Dispose();
    }

    public bool HasChange(FileSystemPath path)
    {
      // Reads the accumulated entry under the same lock that guards myAccumulatedChanges; a NONE
      // change type counts as no change.
      lock (myAccumulatedChangesLock)
        return myAccumulatedChanges[path].Type != FileSystemEvent.ChangeType.NONE;
    }

    public void WaitForChangesIn(FileSystemPath path)
    {
      var now = DateTime.UtcNow;
      // Elapsed time is checked only after each sleep, so a failure can come up to one interval
      // past the timeout.
      while (!HasChange(path))
      {
        Thread.Sleep(CheckInternal);
        if (DateTime.UtcNow - now >= WaitTimeout)
        {
          var sw = new StringWriter();
          // Dumps watchers, pending changes and accumulated changes into the failure message for
          // diagnosis.
          DumpState(sw, flags: FileSystemTrackerDumpFlags.PathToWatchers | FileSystemTrackerDumpFlags.PendingChanges |
                               FileSystemTrackerDumpFlags.AccumulatedChanges);
          Assert.Fail("Timeout waiting for change {0}: {1}", path, sw);
        }
      }
    }

    // this is usefull for file watcher tests in case of dirty vm startups
    public void ClearChanges()
    {
      // Exposes the base clearing logic as a public method; the constructor subscription also
      // binds to this method.
      base.ClearChanges();
    }
  }
}
