using System;
using JetBrains.Common.Util.Snapshot.Recent;
using JetBrains.Util;

namespace JetBrains.Profiler.ProfilingSessions.RecentSnapshots
{
  /// <summary>
  /// Adds snapshots to the recent ones, or marks known ones as opened again, without handing out snapshot objects.
  /// </summary>
  public interface IRecentSnapshotsLightweightStorage
  {
    void AddOrUpdateSnapshot(FileSystemPath snapshotPath, IRecentSnapshotInfoReader reader, bool isTemporary, string name, DateTime? creationDate, DateTime? lastOpenedDate, FileSystemPath unpackedSnapshotPath);
  }
}
