// Stand-in for the zone of the components that the profiling products share, turned on by a product's zone activator.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Common.Util.Shell
{
  public interface IDotCommonSharedZone : IZone
  {
  }
}
