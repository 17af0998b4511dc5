using JetBrains.DataFlow;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  /// <summary>
  /// The sessions that the launcher has started and that have not finished yet; it signals each one that leaves.
  /// </summary>
  public interface ISessionCollection
  {
    ISimpleSignal OnUnregister { get; }

    void Register(IProfilingSession session);

    void Unregister(IProfilingSession session);
  }
}
