/*
 * An ISessionsCollection that never reports a session: ActiveSessions starts empty,
 * HasProfilingSession is the constant false provider, and the start and finish notifications are
 * ignored, so neither value ever changes.
 */
using JetBrains.Common.Util.DataPipes;
using JetBrains.DataFlow;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  public class SessionsCollectionStub : ISessionsCollection
  {
    public SessionsCollectionStub()
    {
      ActiveSessions = new ListEvents<IProfilingSession>($"{nameof(SessionsCollectionStub)}.{nameof(ActiveSessions)}");
      HasProfilingSession = DataProviders.False;
    }

    public ICollectionEvents<IProfilingSession> ActiveSessions { get; }

    public IDataProvider<bool> HasProfilingSession { get; }

    public void OnSessionStarted(IProfilingSession session)
    {
    }

    public void OnSessionFinished(IProfilingSession session)
    {
    }
  }
}
