// Stand-in for the profiler's zone IProfilerZone: the profiler's components, active in each profiling product.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Profiler.Zones
{
  public interface IProfilerZone : IZone
  {
  }
}
