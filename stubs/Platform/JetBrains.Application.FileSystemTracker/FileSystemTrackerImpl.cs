// Stand-in for the platform's file system tracker: it follows the folders it is asked to (each with a watcher of the
// folder and all below it) and keeps the changes that the watchers report, the latest of each path, until they are
// cleared. A watcher whose buffer of events overflowed has its folder rescanned (pending rescans), and the rescan's
// changes are kept as the watchers' are. Its state can be written out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using JetBrains.Application.SynchronizationPoint;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Application.FileSystemTracker
{
  public class FileSystemTrackerImpl : JetFileSystemWatcher.IWatcherEvents
  {
    protected readonly Dictionary<FileSystemTrackerRequestCookie, Watcher> myRequestToWatcher = new Dictionary<FileSystemTrackerRequestCookie, Watcher>();
    protected readonly object myAccumulatedChangesLock = new object();
    protected readonly AccumulatedChanges myAccumulatedChanges = new AccumulatedChanges();
    private readonly DirectoryRescanner myRescanner;

    public FileSystemTrackerImpl(Lifetime lifetime, SynchronizationPoints synchronizationPoints, IThreading threading,
      DirectoryRescanner.RescansScheduler rescansScheduler = null)
    {
      myRescanner = new DirectoryRescanner(lifetime, _ => false, rescansScheduler ?? (payload => ThreadPool.QueueUserWorkItem(_ => payload())),
        Logger.GetLogger(typeof(FileSystemTrackerImpl)));
      lifetime.OnTermination(() =>
      {
        lock (myRequestToWatcher)
        {
          foreach (var watcher in myRequestToWatcher.Values)
            ((IDisposable) watcher.FileSystemWatcher).Dispose();
          myRequestToWatcher.Clear();
        }
      });
    }

    /// <summary>Follows the changes in the folder and all below it until the cookie is handed back.</summary>
    public FileSystemTrackerRequestCookie AdviseDirectoryChanges(FileSystemPath directory)
    {
      var cookie = new FileSystemTrackerRequestCookie(directory);
      myRescanner.TakeSnapshot(directory);
      var watcher = new Watcher(new JetFileSystemWatcher(directory, this));
      lock (myRequestToWatcher)
        myRequestToWatcher[cookie] = watcher;
      return cookie;
    }

    public void UnadviseChanges(FileSystemTrackerRequestCookie cookie)
    {
      Watcher watcher;
      lock (myRequestToWatcher)
        if (myRequestToWatcher.TryGetValue(cookie, out watcher))
          myRequestToWatcher.Remove(cookie);
      if (watcher != null)
        ((IDisposable) watcher.FileSystemWatcher).Dispose();
    }

    void JetFileSystemWatcher.IWatcherEvents.OnFileSystemChanged(FileSystemEvent[] events)
    {
      var overflown = new LocalList<JetFileSystemWatcher>();
      foreach (var fileSystemEvent in events)
      {
        if (fileSystemEvent.Type == FileSystemEvent.ChangeType.BUFFER_OVERFLOW)
          overflown.Add(fileSystemEvent.Watcher);
        else
          Accumulate(fileSystemEvent);
      }
      if (overflown.Count > 0)
        AddPendingRescans(overflown);
    }

    /// <summary>Rescans the folders of the watchers that lost events.</summary>
    protected virtual void AddPendingRescans(LocalList<JetFileSystemWatcher> foldersToRescan)
    {
      foreach (var watcher in foldersToRescan)
        myRescanner.Rescan(watcher.Directory, found =>
        {
          foreach (var fileSystemEvent in found)
            Accumulate(fileSystemEvent);
        });
    }

    private void Accumulate(FileSystemEvent fileSystemEvent)
    {
      lock (myAccumulatedChangesLock)
        myAccumulatedChanges.Add(fileSystemEvent);
    }

    /// <summary>The changes kept of the paths under the prefix.</summary>
    public IList<FileSystemChangeDelta> GetAccumulatedChanges(FileSystemPath prefix)
    {
      lock (myAccumulatedChangesLock)
        return myAccumulatedChanges.Events.Where(e => prefix.IsPrefixOf(e.Path)).Select(e => new FileSystemChangeDelta(Kind(e.Type), e.OldPath, e.Path)).ToList();
    }

    private static FileSystemChangeType Kind(FileSystemEvent.ChangeType type)
    {
      switch (type)
      {
        case FileSystemEvent.ChangeType.ADDED: return FileSystemChangeType.ADDED;
        case FileSystemEvent.ChangeType.DELETED: return FileSystemChangeType.DELETED;
        case FileSystemEvent.ChangeType.RENAMED: return FileSystemChangeType.RENAMED;
        default: return FileSystemChangeType.CHANGED;
      }
    }

    public void ClearChanges()
    {
      lock (myAccumulatedChangesLock)
        myAccumulatedChanges.Clear();
    }

    public void DumpState(TextWriter writer, FileSystemTrackerDumpFlags flags)
    {
      if ((flags & FileSystemTrackerDumpFlags.PathToWatchers) != 0)
      {
        writer.WriteLine("Watchers:");
        lock (myRequestToWatcher)
          foreach (var watcher in myRequestToWatcher)
            writer.WriteLine("  " + watcher.Key.Path + " -> " + watcher.Value.FileSystemWatcher.Directory);
      }
      if ((flags & FileSystemTrackerDumpFlags.PendingChanges) != 0)
        writer.WriteLine("Pending changes: none (the stand-in keeps each change as it comes).");
      if ((flags & FileSystemTrackerDumpFlags.AccumulatedChanges) != 0)
      {
        writer.WriteLine("Accumulated changes:");
        lock (myAccumulatedChangesLock)
          foreach (var e in myAccumulatedChanges.Events)
            writer.WriteLine("  " + e.Type + " " + e.OldPath + (e.OldPath == e.Path ? "" : " -> " + e.Path));
      }
    }

    /// <summary>A request's watcher.</summary>
    protected sealed class Watcher
    {
      public Watcher(JetFileSystemWatcher fileSystemWatcher)
      {
        FileSystemWatcher = fileSystemWatcher;
      }

      public JetFileSystemWatcher FileSystemWatcher { get; }
    }

    /// <summary>The latest change of each path; a path without one has a change of type NONE.</summary>
    protected sealed class AccumulatedChanges
    {
      private readonly Dictionary<FileSystemPath, FileSystemEvent> myEvents = new Dictionary<FileSystemPath, FileSystemEvent>();

      public FileSystemEvent this[FileSystemPath path] =>
        myEvents.TryGetValue(path, out var fileSystemEvent) ? fileSystemEvent : new FileSystemEvent(FileSystemEvent.ChangeType.NONE, path);

      public IEnumerable<FileSystemEvent> Events => myEvents.Values;

      public void Add(FileSystemEvent fileSystemEvent) => myEvents[fileSystemEvent.Path] = fileSystemEvent;

      public void Clear() => myEvents.Clear();
    }
  }
}
