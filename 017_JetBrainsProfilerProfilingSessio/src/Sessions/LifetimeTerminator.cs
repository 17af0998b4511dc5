/*
 * Terminates a given lifetime once the profiler lifetime ends, passing the termination through
 * IThreading.ExecuteOrQueue so that the threading service, not the termination callback itself,
 * runs it.
 */
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Profile;
using JetBrains.ProfilingInstance;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  public class LifetimeTerminator : ICustomProfilingViewer
  {
    private readonly LifetimeDefinition myLifetimeDef;
    private readonly IThreading myThreading;

    public LifetimeTerminator(LifetimeDefinition lifetimeDef, IThreading threading)
    {
      myLifetimeDef = lifetimeDef;
      myThreading = threading;
    }

    public void BeforeProfilingStarted(Lifetime profilerLifetime, IHostProfileSubscription hostProfileSubscription)
    {
      profilerLifetime.OnTermination(() =>
        myThreading.ExecuteOrQueue("LifetimeTerminator.Terminate", myLifetimeDef.Terminate));
    }
  }
}
