// Stand-in for the zone of the components that open snapshots in viewers, turned on by a product's zone activator.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Common.Util.Shell
{
  public interface IViewerOpenerZone : IZone
  {
  }
}
