using System.Threading.Tasks;
using JetBrains.DataFlow;
using JetBrains.Util;

namespace JetBrains.Profiler.ProfilingSessions.RecentSnapshots
{
  /// <summary>
  /// The recent snapshots that a window shows, and the temporary ones, following their store.
  /// </summary>
  public interface IRecentSnapshotsCollection
  {
    ICollectionEvents<ILiveRecentSnapshot> Snapshots { get; }

    ICollectionEvents<ILiveRecentSnapshot> TempSnapshots { get; }

    /// <summary>
    /// Loads the stored snapshots, once.
    /// </summary>
    Task ForceInitializeAsync();

    void RefreshSnapshot(IRecentSnapshot snapshot);

    bool TryRemoveSnapshot(IRecentSnapshot snapshot, bool removeFromDisk = true, bool throwOnFail = false);

    bool TryRenameSnapshot(IRecentSnapshot snapshot, FileSystemPath newIndexFileName, bool throwOnFail = false);

    bool TrySetSnapshotAsSaved(IRecentSnapshot tempSnapshot, FileSystemPath savedSnapshotPath, bool throwOnFail = false);
  }
}
