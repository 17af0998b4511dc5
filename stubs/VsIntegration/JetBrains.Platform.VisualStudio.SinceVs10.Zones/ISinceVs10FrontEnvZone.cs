// Stand-in for the zone of Visual Studio 2010 and later as the host of the frontend.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Platform.VisualStudio.SinceVs10.Zones
{
  public interface ISinceVs10FrontEnvZone : IZone
  {
  }
}
