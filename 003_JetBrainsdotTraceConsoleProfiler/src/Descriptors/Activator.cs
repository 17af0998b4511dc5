/*
 * Marks the performance, timeline and remote profiler zones as activated; ActivatorEnabled returns
 * true unconditionally.
 */
using JetBrains.Application.Environment;
using JetBrains.Profiler.Zones;

namespace JetBrains.dotTrace.ConsoleProfiler.Descriptors
{
  [ZoneActivator]
  public class Activator : IActivate<IPerformanceProfilerZone>, IActivate<ITimelineProfilerZone>,
    IActivate<IRemoteProfilerZone>
  {
    public bool ActivatorEnabled()
    {
      return true;
    }
  }
}
