namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  /// <summary>
  /// Tells the user about the failures of a profiling session.
  /// </summary>
  public interface ISessionErrorsHandler
  {
    void FailedProfile(string message);

    void MoveToStorageFailed(string snapshotPath);
  }
}
