/*
 * Feeds the live collection from the snapshot storage. It subscribes to change events first, then
 * replays the stored snapshots as additions. Each change is applied as additions, then changes,
 * then removals.
 */
using JetBrains.Profiler.ProfilingSessions.ShellComponents.RecentSnapshots.Storage;

namespace JetBrains.Profiler.ProfilingSessions.ShellComponents.RecentSnapshots.LiveCollection
{
  public partial class RecentSnapshotsCollection
  {
    /// <summary>
    /// Follows the storage's changes, then takes the snapshots stored so far.
    /// </summary>
    private void LoadSnapshots()
    {
      // Subscribing before the load means a change raised while loading is still seen.
      mySnapshotsStorage.Changed.Advise(myLifetime, ProcessStorageChange);
      foreach (var snapshot in mySnapshotsStorage.LoadStoredSnapshots())
      {
        ProcessAddedSnapshot(snapshot);
      }
    }

    private void ProcessStorageChange(RecentSnapshotStorageChange change)
    {
      foreach (var snapshot in change.Added)
      {
        ProcessAddedSnapshot(snapshot);
      }

      foreach (var snapshot in change.Changed)
      {
        ProcessChangedSnapshot(snapshot);
      }

      // Removals carry ids rather than snapshots, and they are handled after additions and
      // changes.
      foreach (var snapshotId in change.Removed)
      {
        ProcessRemovedSnapshot(snapshotId);
      }
    }
  }
}
