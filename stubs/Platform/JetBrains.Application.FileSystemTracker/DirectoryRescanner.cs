// Stand-in for the platform's rescanner of folders: it keeps what files a folder and those below it held (and when each
// was last written), and a rescan lists them again and tells what was added, deleted or changed since. Folders that the
// given function ignores are passed over; each rescan runs where the scheduler puts it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.FileSystemTracker
{
  public class DirectoryRescanner
  {
    private readonly Lifetime myLifetime;
    private readonly Func<FileSystemPath, bool> myIsIgnoredFolder;
    private readonly RescansScheduler myScheduler;
    private readonly ILogger myLogger;
    private readonly Dictionary<FileSystemPath, Dictionary<string, DateTime>> mySnapshots = new Dictionary<FileSystemPath, Dictionary<string, DateTime>>();

    /// <summary>Runs a rescan's work, at once or later.</summary>
    public delegate void RescansScheduler(Action payload);

    public DirectoryRescanner(Lifetime lifetime, Func<FileSystemPath, bool> isIgnoredFolder, RescansScheduler rescansScheduler, ILogger logger)
    {
      myLifetime = lifetime;
      myIsIgnoredFolder = isIgnoredFolder;
      myScheduler = rescansScheduler;
      myLogger = logger;
    }

    /// <summary>Notes what the folder holds now, for the rescans to compare with.</summary>
    public void TakeSnapshot(FileSystemPath directory)
    {
      var snapshot = List(directory);
      lock (mySnapshots)
        mySnapshots[directory] = snapshot;
    }

    /// <summary>Lists the folder again (where the scheduler runs it) and tells the changes since the last listing.</summary>
    public void Rescan(FileSystemPath directory, Action<FileSystemEvent[]> report) => myScheduler(() =>
    {
      if (!myLifetime.IsAlive)
        return;
      var now = List(directory);
      Dictionary<string, DateTime> before;
      lock (mySnapshots)
      {
        if (!mySnapshots.TryGetValue(directory, out before))
          before = new Dictionary<string, DateTime>();
        mySnapshots[directory] = now;
      }
      var events = now.Where(file => !before.ContainsKey(file.Key)).Select(file => Event(FileSystemEvent.ChangeType.ADDED, file.Key))
        .Concat(before.Where(file => !now.ContainsKey(file.Key)).Select(file => Event(FileSystemEvent.ChangeType.DELETED, file.Key)))
        .Concat(now.Where(file => before.TryGetValue(file.Key, out var written) && written != file.Value).Select(file => Event(FileSystemEvent.ChangeType.CHANGED, file.Key)))
        .ToArray();
      if (events.Length > 0)
        report(events);
    });

    private static FileSystemEvent Event(FileSystemEvent.ChangeType type, string path) => new FileSystemEvent(type, FileSystemPath.Parse(path));

    private Dictionary<string, DateTime> List(FileSystemPath directory)
    {
      var files = new Dictionary<string, DateTime>();
      void Walk(string folder)
      {
        try
        {
          foreach (var file in Directory.GetFiles(folder))
            files[file] = File.GetLastWriteTimeUtc(file);
          foreach (var child in Directory.GetDirectories(folder))
          {
            if (myIsIgnoredFolder(FileSystemPath.Parse(child)))
              continue;
            files[child] = DateTime.MinValue;
            Walk(child);
          }
        }
        catch (IOException exception)
        {
          myLogger.Warn("{0}", exception.Message);
        }
        catch (UnauthorizedAccessException exception)
        {
          myLogger.Warn("{0}", exception.Message);
        }
      }

      if (directory.ExistsDirectory)
        Walk(directory.FullPath);
      return files;
    }
  }
}
