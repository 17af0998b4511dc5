// Stand-in for the profiler's snapshot storage helpers: a snapshot of this core is its index file alone.
using JetBrains.Application.Progress;
using JetBrains.Util;

namespace JetBrains.Profiler.Snapshot.Storage
{
  public static class SnapshotUtil
  {
    /// <summary>Moves the snapshot, replacing one at the target.</summary>
    public static void Move(IProgressIndicator progress, FileSystemPath indexFile, FileSystemPath target)
    {
      if (target.ExistsFile)
        target.DeleteFile();
      indexFile.Move(target);
    }

    /// <summary>Copies the snapshot, replacing one at the target.</summary>
    public static void Copy(IProgressIndicator progress, FileSystemPath indexFile, FileSystemPath target) =>
      System.IO.File.Copy(indexFile.FullPath, target.FullPath, true);

    /// <summary>Opens the snapshot's storage (see <see cref="SnapshotFileStorage"/> for its layout).</summary>
    public static ISnapshotStorage Open(FileSystemPath indexFile, System.IO.FileShare share, StreamType streamType) =>
      new SnapshotFileStorage(indexFile.FullPath, share);

    /// <summary>Deletes the snapshot; with its folder, when that is left empty and deleteEmptyFolder is set.</summary>
    public static void Delete(IProgressIndicator progress, FileSystemPath indexFile, bool deleteEmptyFolder)
    {
      indexFile.DeleteFile();
      if (deleteEmptyFolder && indexFile.Directory.GetDirectoryEntries().Count == 0)
        indexFile.Directory.DeleteDirectoryNonRecursive();
    }
  }
}
