using JetBrains.DataFlow;
using JetBrains.Profiler.Configuration;
using JetBrains.ProfilingInstance;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  /// <summary>
  /// Takes the profiler's results for the current session, starts the session with the configuration set, and
  /// tells when the session is created and when it is finished.
  /// </summary>
  public interface ICurrentSessionController : IProfilerResultsHandler
  {
    ISignal<IProfilingSession> SessionCreated { get; }

    ISignal<IProfilingSession> SessionFinished { get; }

    void SetProfileConfiguration(ProfileConfiguration config);
  }
}
