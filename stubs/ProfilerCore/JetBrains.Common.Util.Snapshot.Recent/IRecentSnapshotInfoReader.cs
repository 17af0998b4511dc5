// Stand-in for the profiler's reader of what the list of recent snapshots shows of a snapshot.
using JetBrains.Util;

namespace JetBrains.Common.Util.Snapshot.Recent
{
  public interface IRecentSnapshotInfoReader
  {
    RecentSnapshotInfo Read(FileSystemPath indexFile);
  }
}
