namespace JetBrains.Profiler.ProfilingSessions.ShellComponents.RecentSnapshots.Storage
{
  /// <summary>
  /// Whether a recent snapshot is a temporary one, taken by a session into the snapshot store, or one saved by the
  /// user; None for entries stored before the state was kept.
  /// </summary>
  public enum RecentSnapshotState
  {
    None,
    Temporary,
    Saved
  }
}
