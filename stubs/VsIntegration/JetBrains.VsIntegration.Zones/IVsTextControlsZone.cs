// Stand-in for the zone of Visual Studio's text controls, which the host activates.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.VsIntegration.Zones
{
  public interface IVsTextControlsZone : IZone
  {
  }
}
