using JetBrains.DataFlow;

namespace JetBrains.Profiler.ProfilingSessions.RecentSnapshots
{
  /// <summary>
  /// A recent snapshot whose properties follow its stored entry.
  /// </summary>
  public interface ILiveRecentSnapshot : IRecentSnapshot
  {
    /// <summary>
    /// True once its size has been worked out the first time.
    /// </summary>
    IProperty<bool> IsInitialized { get; }
  }
}
