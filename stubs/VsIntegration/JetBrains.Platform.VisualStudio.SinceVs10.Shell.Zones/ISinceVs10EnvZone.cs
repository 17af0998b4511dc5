// Stand-in for the zone of the IDE integration's environment in Visual Studio 2010 and later.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Platform.VisualStudio.SinceVs10.Shell.Zones
{
  public interface ISinceVs10EnvZone : IZone
  {
  }
}
