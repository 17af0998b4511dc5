// Stand-in for the zone of the IDE's front end in Visual Studio 2019 and later as the host.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Zones
{
  public interface ISinceVs16FrontEnvZone : IZone
  {
  }
}
