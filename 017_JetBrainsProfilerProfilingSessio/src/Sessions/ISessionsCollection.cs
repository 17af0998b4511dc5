using JetBrains.Common.Util.DataPipes;
using JetBrains.DataFlow;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  /// <summary>
  /// The profiling sessions that are active, told of each session that starts or finishes.
  /// </summary>
  public interface ISessionsCollection
  {
    ICollectionEvents<IProfilingSession> ActiveSessions { get; }

    IDataProvider<bool> HasProfilingSession { get; }

    void OnSessionStarted(IProfilingSession session);

    void OnSessionFinished(IProfilingSession session);
  }
}
