// Stand-in for the profiler's manager of a controller window's connections to a profiling session: the subscription to
// the session's host, while the lifetime lives.
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Profile;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  public class ConnectionsManager
  {
    public ConnectionsManager(Lifetime lifetime, IThreading threading, IHostProfileSubscription hostProfileSubscription)
    {
      HostProfileSubscription = hostProfileSubscription;
    }

    public IHostProfileSubscription HostProfileSubscription { get; }
  }
}
