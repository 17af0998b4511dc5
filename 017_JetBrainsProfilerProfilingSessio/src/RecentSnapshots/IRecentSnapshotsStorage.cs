using JetBrains.Common.Util.Snapshot.Recent;
using JetBrains.Profiler.Configuration;
using JetBrains.Util;

namespace JetBrains.Profiler.ProfilingSessions.RecentSnapshots
{
  /// <summary>
  /// Where the recent snapshots are stored.
  /// </summary>
  public interface IRecentSnapshotsStorage
  {
    /// <summary>
    /// Stores the snapshot as a temporary one and returns it.
    /// </summary>
    IRecentSnapshot AddSnapshot(FileSystemPath snapshotPath, string snapshotName, RecentSnapshotInfo recentSnapshotInfo, ProfileConfiguration profileConfiguration);
  }
}
