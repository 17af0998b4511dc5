// Stand-in for the zone of the naming rules' implementation.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Feature.Services.Naming
{
  public interface NamingImplZone : IZone
  {
  }
}
