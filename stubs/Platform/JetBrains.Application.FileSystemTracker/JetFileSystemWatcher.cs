// Stand-in for the platform's watcher of a folder and all below it, over the operating system's watcher: each change it
// sees goes to its sink as an event; a lost buffer of events is told as an overflow.
using System;
using System.IO;
using JetBrains.Util;

namespace JetBrains.Application.FileSystemTracker
{
  public sealed class JetFileSystemWatcher : IDisposable
  {
    private readonly FileSystemWatcher myWatcher;

    public JetFileSystemWatcher(FileSystemPath directory, IWatcherEvents sink)
    {
      Directory = directory;
      myWatcher = new FileSystemWatcher(directory.FullPath) {IncludeSubdirectories = true};
      void Tell(FileSystemEvent.ChangeType type, string path, string oldPath = null) =>
        sink.OnFileSystemChanged(new[] {new FileSystemEvent(type, FileSystemPath.Parse(path), oldPath == null ? null : FileSystemPath.Parse(oldPath), this)});
      myWatcher.Created += (_, args) => Tell(FileSystemEvent.ChangeType.ADDED, args.FullPath);
      myWatcher.Deleted += (_, args) => Tell(FileSystemEvent.ChangeType.DELETED, args.FullPath);
      myWatcher.Changed += (_, args) => Tell(FileSystemEvent.ChangeType.CHANGED, args.FullPath);
      myWatcher.Renamed += (_, args) => Tell(FileSystemEvent.ChangeType.RENAMED, args.FullPath, args.OldFullPath);
      myWatcher.Error += (_, __) => sink.OnFileSystemChanged(new[] {FileSystemEvent.CreateWatcherEventsBufferOverflowEvent(this)});
      myWatcher.EnableRaisingEvents = true;
    }

    public FileSystemPath Directory { get; }

    void IDisposable.Dispose() => myWatcher.Dispose();

    public interface IWatcherEvents
    {
      void OnFileSystemChanged(FileSystemEvent[] events);
    }
  }
}
