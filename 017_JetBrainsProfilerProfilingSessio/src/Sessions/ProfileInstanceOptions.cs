namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  /// <summary>
  /// The options of a profiling session that its controller window is shown with; a new one holds the defaults.
  /// </summary>
  public class ProfileInstanceOptions
  {
  }
}
