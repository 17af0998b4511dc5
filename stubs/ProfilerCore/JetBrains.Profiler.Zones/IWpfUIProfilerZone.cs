// Stand-in for the profiler's zone IWpfUIProfilerZone, turned on by a product's zone activator.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Profiler.Zones
{
  public interface IWpfUIProfilerZone : IZone
  {
  }
}
