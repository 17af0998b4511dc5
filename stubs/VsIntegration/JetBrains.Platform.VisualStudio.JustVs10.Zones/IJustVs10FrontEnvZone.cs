// Stand-in for the zone of the front end in Visual Studio 2010 only, which the host activates.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Platform.VisualStudio.JustVs10.Zones
{
  public interface IJustVs10FrontEnvZone : IZone
  {
  }
}
