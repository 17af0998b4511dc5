// Stand-in for the zone of Visual Studio 2012 and later as the host.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Platform.VisualStudio.SinceVs11.Shell.Zones
{
  public interface ISinceVs11EnvZone : IZone
  {
  }
}
