// Stand-in for the zone of the navigation features.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Feature.Services.Navigation
{
  public interface NavigationZone : IZone
  {
  }
}
