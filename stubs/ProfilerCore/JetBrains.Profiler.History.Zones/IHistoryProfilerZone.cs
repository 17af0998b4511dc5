// Stand-in for the profiler's zone of the history of runs: the profilers' configurations that a standalone product keeps
// and starts again, which the profiler's components serve.
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Profiler.Zones;

namespace JetBrains.Profiler.History.Zones
{
  [ZoneDefinition]
  public interface IHistoryProfilerZone : IZone, IRequire<IProfilerZone>
  {
  }
}
