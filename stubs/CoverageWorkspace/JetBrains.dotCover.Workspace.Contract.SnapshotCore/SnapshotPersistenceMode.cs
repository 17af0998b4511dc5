// Stand-in for the coverage workspace's way of keeping the snapshot it holds.
namespace JetBrains.dotCover.Workspace.Contract.SnapshotCore
{
  public enum SnapshotPersistenceMode
  {
    /// <summary>The snapshot is kept where it was opened from; it has nothing unsaved.</summary>
    DirectWriteToTargetLocation,

    /// <summary>The snapshot is temporary: it is unsaved until the user saves it.</summary>
    ManualSave,

    /// <summary>The snapshot is being saved.</summary>
    SnapshotSavingInProgress
  }
}
