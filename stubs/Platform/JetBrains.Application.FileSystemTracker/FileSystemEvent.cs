// Stand-in for the platform's event of a watcher of the file system: what happened to a path (or its old and new path),
// or that the watcher lost events (its buffer overflowed), so that its folder has to be scanned again.
using JetBrains.Util;

namespace JetBrains.Application.FileSystemTracker
{
  public sealed class FileSystemEvent
  {
    public FileSystemEvent(ChangeType type, FileSystemPath path, FileSystemPath oldPath = null, JetFileSystemWatcher watcher = null)
    {
      Type = type;
      Path = path;
      OldPath = oldPath ?? path;
      Watcher = watcher;
    }

    public ChangeType Type { get; }

    public FileSystemPath Path { get; }

    public FileSystemPath OldPath { get; }

    /// <summary>The watcher that reported it.</summary>
    public JetFileSystemWatcher Watcher { get; }

    public static FileSystemEvent CreateWatcherEventsBufferOverflowEvent(JetFileSystemWatcher watcher) =>
      new FileSystemEvent(ChangeType.BUFFER_OVERFLOW, watcher.Directory, watcher: watcher);

    public enum ChangeType
    {
      NONE,
      ADDED,
      DELETED,
      CHANGED,
      RENAMED,
      BUFFER_OVERFLOW
    }
  }
}
