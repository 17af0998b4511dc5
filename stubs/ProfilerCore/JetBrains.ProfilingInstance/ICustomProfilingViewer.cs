// Stand-in for the profiler's extension of a profiling instance by a product: it is told before profiling starts, with
// the lifetime of the profiling, which ends when profiling has finished.
using JetBrains.Lifetimes;
using JetBrains.Profiler.Profile;

namespace JetBrains.ProfilingInstance
{
  public interface ICustomProfilingViewer
  {
    void BeforeProfilingStarted(Lifetime profilerLifetime, IHostProfileSubscription hostProfileSubscription);
  }
}
