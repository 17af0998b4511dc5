using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Profile;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  /// <summary>
  /// The connections of a controller window to a profiling session: the subscription to the session's host, which the
  /// window is shown with.
  /// </summary>
  public class ConnectionsManager
  {
    public ConnectionsManager(Lifetime lifetime, IThreading threading, IHostProfileSubscription hostProfileSubscription)
    {
      HostProfileSubscription = hostProfileSubscription;
    }

    public IHostProfileSubscription HostProfileSubscription { get; }
  }
}
