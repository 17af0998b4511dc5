// Stand-in for the zone of the profiler's launcher within a product, turned on by a product's zone activator.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Profiler.InternalLauncher
{
  public interface IInternalLauncherZone : IZone
  {
  }
}
