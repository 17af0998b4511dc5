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
  }
}
