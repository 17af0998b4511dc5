/*
 * Tracks registered profiling sessions in a list guarded by a lock, and fires the unregister
 * signal only when a session is really removed.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.DataFlow;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  [ShellComponent]
  public class SessionCollection : ISessionCollection
  {
    private readonly List<IProfilingSession> mySessions = new List<IProfilingSession>();
    private readonly SimpleSignal myOnUnregister = new SimpleSignal($"{nameof(SessionCollection)}.{nameof(OnUnregister)}");

    public ISimpleSignal OnUnregister => myOnUnregister;

    public void Register(IProfilingSession session)
    {
      lock (mySessions)
        mySessions.Add(session);
    }

    /// <summary>
    /// Signals only for a session that was registered.
    /// </summary>
    public void Unregister(IProfilingSession session)
    {
      lock (mySessions)
      {
        // Remove drops one occurrence, so a session registered twice needs two calls; an unknown
        // session returns early without firing.
        if (!mySessions.Remove(session))
          return;
      }
      // This fires outside the lock, so subscribers never run while the list is locked.
      myOnUnregister.Fire(true);
    }
  }
}
