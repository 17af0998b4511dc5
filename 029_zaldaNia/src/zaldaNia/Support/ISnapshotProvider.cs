namespace zaldaNia.Support {
  /// <summary>
  /// Captures and restores the state of subjects.
  /// </summary>
  public interface ISnapshotProvider {
    /// <summary>
    /// Captures the current state of the subject and returns it as an object.
    /// </summary>
    /// <param name="subject">The subject.</param>
    /// <returns>The captured state.</returns>
    object CaptureState(object subject);

    ///<summary>
    /// Restores the given state to the subject.
    /// </summary>
    /// <param name="subject">The subject.</param>
    /// <param name="state">The state to restore.</param>
    void RestoreState(object subject, object state);

    ///<summary>
    /// Compares two captured states.
    /// </summary>
    /// <returns>true iff the states are equal.</returns>
    bool StatesEqual(object state1, object state2);
  }
}
