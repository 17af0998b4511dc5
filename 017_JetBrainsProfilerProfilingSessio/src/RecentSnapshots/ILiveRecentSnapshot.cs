namespace JetBrains.Profiler.ProfilingSessions.RecentSnapshots
{
  /// <summary>
  /// A recent snapshot whose properties follow its stored entry.
  /// </summary>
  public interface ILiveRecentSnapshot : IRecentSnapshot
  {
  }
}
