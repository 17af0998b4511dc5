// Stand-in for the profiler's helpers of the snapshot store.
using System;
using JetBrains.Util;

namespace JetBrains.Profiler
{
  public interface ISnapshotUtils
  {
    /// <summary>A folder for a snapshot in the store, named after the snapshot and its start, that does not exist yet.</summary>
    FileSystemPath GetUniqueSnapshotDirectory(FileSystemPath store, string snapshotName, DateTime startTime);
  }
}
