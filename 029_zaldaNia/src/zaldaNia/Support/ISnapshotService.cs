namespace zaldaNia.Support {

  /// <summary>
  /// Creates and restores snapshots of a subject's state.
  /// </summary>
  public interface ISnapshotService {
    /// <summary>
    /// The state object from CreateSnapshot is passed back to RestoreSnapshot and compared with
    /// StatesEqual.
    /// </summary>
    object CreateSnapshot(object subject);
    void RestoreSnapshot(object subject, object state);
    bool StatesEqual(object state1, object state2);
  }
}
