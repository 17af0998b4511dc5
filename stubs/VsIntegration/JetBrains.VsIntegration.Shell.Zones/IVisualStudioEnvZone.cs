// Stand-in for the zone of Visual Studio as the host's environment.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.VsIntegration.Shell.Zones
{
  public interface IVisualStudioEnvZone : IZone
  {
  }
}
